namespace Zenvodor.Utilities
{
    /// <summary>
    /// Builds a hash code from several values: HashCode.Start.Hash(a).Hash(b). Hash changes the
    /// builder itself and returns it.
    /// </summary>
    public class HashCode
    {
        private int mHash = 17;

        public static HashCode Start
        {
            get { return new HashCode(); }
        }

        public HashCode Hash<T>(T value)
        {
            unchecked
            {
                mHash = mHash * 31 + (value == null ? 0 : value.GetHashCode());
            }
            return this;
        }

        public static implicit operator int(HashCode hash)
        {
            return hash.mHash;
        }
    }
}
