using System.Collections.Generic;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// Objects kept by their database id. Adding an id that is already present replaces its object.
    /// </summary>
    public class Cache<T>
    {
        private Dictionary<int, T> mItems = new Dictionary<int, T>();

        public T this[int id]
        {
            get { return mItems[id]; }
        }

        public void Add(int id, T item)
        {
            mItems[id] = item;
        }

        public bool Contains(int id)
        {
            return mItems.ContainsKey(id);
        }

        public void Remove(int id)
        {
            mItems.Remove(id);
        }

        public void Clear()
        {
            mItems.Clear();
        }
    }
}
