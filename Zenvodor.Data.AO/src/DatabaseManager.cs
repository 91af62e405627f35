using System.IO;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Holds the items database (items, nanos, perks, icons) that Item, Perk and Icon use by default.
    /// </summary>
    public static class DatabaseManager
    {
        private const string mFileName = "AOItems.db3";
        private static string mDataPath;
        private static Database mItemsDatabase = new Database();

        public static string DataPath
        {
            get { return mDataPath; }
            set { mDataPath = value; }
        }

        /// <summary>
        /// The items database file in DataPath, or the bare file name when DataPath is not set.
        /// </summary>
        public static string FullPath
        {
            get
            {
                if (string.IsNullOrEmpty(mDataPath)) return mFileName;

                return System.IO.Path.Combine(mDataPath, mFileName);
            }
        }

        public static Database ItemsDatabase
        {
            get { return mItemsDatabase; }
        }

        /// <summary>
        /// Opens (or creates) the items database at FullPath and runs the schema script.
        /// </summary>
        public static void Open()
        {
            mItemsDatabase.Open(FullPath);
        }

        public static void Close()
        {
            mItemsDatabase.Close();
        }

        /// <summary>
        /// The game version: the first line of version.id in the game folder, empty when there is
        /// none.
        /// </summary>
        public static string GetVersion(string path)
        {
            string file = System.IO.Path.Combine(path, "version.id");
            if (!File.Exists(file))
                return string.Empty;

            using (StreamReader reader = new StreamReader(file))
            {
                string line = reader.ReadLine();
                return line == null ? string.Empty : line.Trim();
            }
        }

        /// <summary>
        /// The items database is outdated when its file is missing or the game version stored in it
        /// differs from the game's; message then holds the question to ask the user.
        /// </summary>
        public static bool IsDbOutdated(string path, out string message)
        {
            if (!File.Exists(FullPath))
            {
                message = "Your items database is missing. Would you like to create it now?";
                return true;
            }

            string stored = mItemsDatabase.GetValue("version", FullPath);
            string version = GetVersion(path);
            if (stored != version)
            {
                message = string.Format("Your items database was made for game version {0}, the game is version {1}. Would you like to update it now?", stored, version);
                return true;
            }

            message = string.Empty;
            return false;
        }
    }
}
