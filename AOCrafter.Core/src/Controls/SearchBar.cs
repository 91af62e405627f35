/*
 * Declares the handler delegate and argument type for search events; SearchEventArgs keeps a
 * reference to the words array it is given and hands back that same array.
 */
using System;
using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Core.Controls
{
    public delegate void SearchEventHandler(object sender, SearchEventArgs e);

    /// <summary>
    /// Carries the words searched for.
    /// </summary>
    public class SearchEventArgs : EventArgs
    {
        private string[] mWords;

        public SearchEventArgs(string[] words)
        {
            this.mWords = words;
        }

        public string[] Words
        {
            get
            {
                return this.mWords;
            }
        }
    }
}
