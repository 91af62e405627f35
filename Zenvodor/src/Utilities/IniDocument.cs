using System.Collections.Generic;
using System.IO;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// An ini file of [section] headers and key=value lines. Lines starting with ; or # and blank
    /// lines are comments.
    /// </summary>
    public class IniDocument
    {
        private string mFileName;
        private string mDirectory;
        private Dictionary<string, IniSection> mSections = new Dictionary<string, IniSection>();

        public IniDocument(string fileName, string directory)
        {
            mFileName = fileName;
            mDirectory = directory;
        }

        public Dictionary<string, IniSection> Sections
        {
            get { return mSections; }
        }

        /// <summary>
        /// A missing section is created and added.
        /// </summary>
        public IniSection this[string section]
        {
            get
            {
                IniSection result;
                if (!mSections.TryGetValue(section, out result))
                {
                    result = new IniSection();
                    mSections.Add(section, result);
                }
                return result;
            }
        }

        /// <summary>
        /// Replaces the sections with those of the file. A missing file reads as empty; a line that
        /// is neither a section, a key=value pair nor a comment throws IniParseException.
        /// </summary>
        public void Read()
        {
            mSections.Clear();
            string file = Path.Combine(mDirectory, mFileName);
            if (!File.Exists(file))
                return;

            string[] lines = File.ReadAllLines(file);
            IniSection section = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;

                int equals = line.IndexOf('=');
                if (line[0] == '[' && line[line.Length - 1] == ']' && line.Length > 2)
                    section = this[line.Substring(1, line.Length - 2).Trim()];
                else if (section != null && equals > 0)
                    section[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                else
                    throw new IniParseException(file, i + 1, lines[i]);
            }
        }

        public void Write()
        {
            Directory.CreateDirectory(mDirectory);
            using (StreamWriter writer = new StreamWriter(Path.Combine(mDirectory, mFileName)))
            {
                foreach (KeyValuePair<string, IniSection> section in mSections)
                {
                    writer.WriteLine("[{0}]", section.Key);
                    foreach (KeyValuePair<string, string> pair in section.Value)
                        writer.WriteLine("{0}={1}", pair.Key, pair.Value);
                    writer.WriteLine();
                }
            }
        }

        /// <summary>
        /// Sets the value only when the key is absent.
        /// </summary>
        public void SetDefault(string section, string key, string value)
        {
            IniSection values = this[section];
            if (!values.ContainsKey(key))
                values.Add(key, value);
        }
    }
}
