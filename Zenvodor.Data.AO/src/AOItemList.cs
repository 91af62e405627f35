using System.ComponentModel;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// The QL versions of one item, stored as an IntArray blob of item ids.
    /// </summary>
    public class AOItemList : BindingList<Item>
    {
        /// <summary>
        /// Loads each id of the blob with Item.Load from the items database; ids it does not hold
        /// are left out.
        /// </summary>
        public static AOItemList FromByteArray(byte[] data)
        {
            AOItemList list = new AOItemList();
            foreach (int id in IntArray.FromByteArray(data))
            {
                Item item = Item.Load(id);
                if (item != null)
                    list.Add(item);
            }
            return list;
        }

        public byte[] ToByteArray()
        {
            int[] ids = new int[Count];
            for (int i = 0; i < Count; i++)
                ids[i] = this[i].Id;
            return IntArray.ToByteArray(ids);
        }

        /// <summary>
        /// Sets Low and High to the items bracketing itemRef.QL. A QL outside the list's range is
        /// clipped to its lowest or highest item. Returns false when the list is empty.
        /// </summary>
        public bool GetItemRef(ref ItemRef itemRef)
        {
            if (Count == 0)
                return false;

            int ql = itemRef.QL;
            Item low = null, high = null, lowest = this[0], highest = this[0];
            foreach (Item item in this)
            {
                if (item.QL < lowest.QL) lowest = item;
                if (item.QL > highest.QL) highest = item;
                if (item.QL <= ql && (low == null || item.QL > low.QL)) low = item;
                if (item.QL >= ql && (high == null || item.QL < high.QL)) high = item;
            }

            if (low == null)
                low = high = lowest;
            else if (high == null)
                low = high = highest;

            if (low == high)
                itemRef.QL = low.QL;
            itemRef.Low = low;
            itemRef.High = high;
            return true;
        }
    }
}
