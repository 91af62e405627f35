using System.Collections.Generic;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// Compares two dictionaries by content: the same keys with equal values.
    /// </summary>
    public class DictionaryComparer<TKey, TValue>
    {
        private IEqualityComparer<TValue> mValueComparer;

        public DictionaryComparer()
            : this(null)
        {
        }

        /// <summary>
        /// A null comparer compares values by their default equality.
        /// </summary>
        public DictionaryComparer(IEqualityComparer<TValue> valueComparer)
        {
            mValueComparer = valueComparer ?? EqualityComparer<TValue>.Default;
        }

        public bool Equals(IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null || x.Count != y.Count)
                return false;

            foreach (KeyValuePair<TKey, TValue> pair in x)
            {
                TValue value;
                if (!y.TryGetValue(pair.Key, out value) || !mValueComparer.Equals(pair.Value, value))
                    return false;
            }
            return true;
        }
    }
}
