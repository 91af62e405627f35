/*
 * Keeps search strings in one static autocomplete collection shared by every text box passed to
 * Prepare. It also loads and saves that collection as SearchHistory.xml, found by relative path,
 * as a Root element with one String element per entry.
 */
namespace AOCrafter.Core
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    public static class SearchHistory
    {
        private static AutoCompleteStringCollection items = new AutoCompleteStringCollection();

        /// <summary>
        /// Exact duplicates are skipped, as Contains decides them.
        /// </summary>
        public static void Add(string text)
        {
            if (!items.Contains(text))
            {
                items.Add(text);
            }
        }

        public static void Prepare(TextBox textBox)
        {
            textBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBox.AutoCompleteCustomSource = items;
        }

        public static void Read()
        {
            // A missing file leaves the history unchanged. Entries read from the file are appended
            // to those already held, with no duplicate check.
            if (File.Exists("SearchHistory.xml"))
            {
                XmlDocument document = new XmlDocument();
                // A null resolver means no external resources are fetched while the document
                // loads.
                document.XmlResolver = null;
                document.Load("SearchHistory.xml");
                lock (items)
                {
                    foreach (XmlNode node in document.GetElementsByTagName("String"))
                    {
                        items.Add(node.InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the whole file from the current entries every time.
        /// </summary>
        public static void Write()
        {
            lock (items)
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.CloseOutput = true;
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create("SearchHistory.xml", settings))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Root");
                    foreach (string str in items)
                    {
                        writer.WriteElementString("String", str);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
            }
        }
    }
}
