/*
 * Holds one item, fixed at construction, with a count and a value that SummaryList adds to and
 * raises.
 */
namespace AOCrafter.Client.Data
{
    public class SummaryNode<T>
    {
        private T mItem;
        private int mValue;
        private int mCount;

        public SummaryNode(T item)
        {
            mItem = item;
        }

        public T Item {
            get { return mItem; }
        }

        public int Value {
            get { return mValue; }
            set { mValue = value; }
        }

        public int Count {
            get { return mCount; }
            set { mCount = value; }
        }
    }
}
