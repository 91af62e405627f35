// STAND-IN for the reader of the game's text.mdb string database (its own format cannot be had
// here). It reads a plain UTF-8 text file instead, one string a line:
//   <category> <key> <text>
// e.g. "2016 1 Common". Empty lines are skipped; a later line with the same category and key wins.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zenvodor.Data.AO
{
    public class Mmdb
    {
        private readonly Dictionary<long, string> mStrings = new Dictionary<long, string>();

        /// <summary>
        /// An empty string database.
        /// </summary>
        public Mmdb()
        { }

        /// <summary>
        /// path is a text.mdb file or the game folder (then cd_image/text/text.mdb in it).
        /// </summary>
        public static Mmdb Open(string path)
        {
            if (Directory.Exists(path))
                path = System.IO.Path.Combine(path, "cd_image", "text", "text.mdb");

            Mmdb mmdb = new Mmdb();
            int number = 0;
            foreach (string line in File.ReadAllLines(path))
            {
                number++;
                if (line.Trim().Length == 0)
                    continue;

                string[] parts = line.Split(new[] { ' ' }, 3);
                int category, key;
                if (parts.Length < 2 || !int.TryParse(parts[0], out category) || !int.TryParse(parts[1], out key))
                    throw new FormatException(string.Format("{0}({1}): expected '<category> <key> <text>'.", path, number));
                mmdb.mStrings[Key(category, key)] = parts.Length > 2 ? parts[2] : string.Empty;
            }
            return mmdb;
        }

        /// <summary>
        /// The text of a category and key, or "" when there is none.
        /// </summary>
        public string GetString(int category, int key)
        {
            string text;
            if (mStrings.TryGetValue(Key(category, key), out text))
                return text;
            return string.Empty;
        }

        private static long Key(int category, int key)
        {
            return ((long)category << 32) | (uint)key;
        }
    }
}
