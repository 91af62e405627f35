namespace AOCrafter.Core
{
    /// <summary>
    /// One row of the process database statistics: a label and its count.
    /// </summary>
    public class DatabaseStatistics
    {
        private string mName;
        private int mCount;

        public DatabaseStatistics(string name, int count)
        {
            this.mName = name;
            this.mCount = count;
        }

        public string Name
        {
            get { return mName; }
        }

        public int Count
        {
            get { return mCount; }
        }
    }
}
