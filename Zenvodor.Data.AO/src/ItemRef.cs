namespace Zenvodor.Data.AO
{
    /// <summary>
    /// A quality level and the two items of a list that bracket it, as AOItemList.GetItemRef fills
    /// it in; ItemParser.Interpolate makes the item at QL from Low and High.
    /// </summary>
    public class ItemRef
    {
        private int mQL;
        private Item mLow;
        private Item mHigh;

        public int QL
        {
            get { return mQL; }
            set { mQL = value; }
        }

        /// <summary>
        /// The item with the highest QL at or below QL.
        /// </summary>
        public Item Low
        {
            get { return mLow; }
            set { mLow = value; }
        }

        /// <summary>
        /// The item with the lowest QL at or above QL.
        /// </summary>
        public Item High
        {
            get { return mHigh; }
            set { mHigh = value; }
        }
    }
}
