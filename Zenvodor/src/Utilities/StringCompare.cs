namespace Zenvodor.Utilities
{
    public static class StringCompare
    {
        /// <summary>
        /// The leading text a and b have in common; empty when they start differently.
        /// </summary>
        public static string StartingSubstring(string a, string b)
        {
            int length = 0;
            while (length < a.Length && length < b.Length && a[length] == b[length])
                length++;
            return a.Substring(0, length);
        }
    }
}
