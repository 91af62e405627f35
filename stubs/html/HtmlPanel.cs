// Stand-in for an HTML renderer: the program shows item descriptions as HTML, and no HTML
// rendering control is at hand. This panel shows the HTML as plain text instead: block tags
// and <br> become line breaks, table cells are set apart by a space, other tags are dropped
// (with the contents of <head>, <style> and <script>) and entities are decoded.
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Zenvodor.Controls.HtmlRenderer
{
    public class HtmlPanel : Panel
    {
        private static readonly Regex mHidden = new Regex(@"<(head|style|script)\b.*?</\1\s*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex mSpace = new Regex(@"\s+");
        private static readonly Regex mBreak = new Regex(@"<br\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex mBlock = new Regex(@"</?(p|div|tr|table|li|ul|ol|h[1-6]|hr|blockquote|pre)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex mCell = new Regex(@"</?t[dh]\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex mLines = new Regex(@"[ \t]*\n[\s]*");

        private readonly TextBox textBox = new TextBox();
        private string mHtml = string.Empty;

        public HtmlPanel()
        {
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.BackColor = SystemColors.Window;
            textBox.BorderStyle = BorderStyle.None;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
        }

        /// <summary>
        /// The HTML shown; it reads back as it was set.
        /// </summary>
        public override string Text
        {
            get { return mHtml; }
            set
            {
                mHtml = value ?? string.Empty;
                textBox.Text = ToPlainText(mHtml);
                OnTextChanged(EventArgs.Empty);
            }
        }

        private static string ToPlainText(string html)
        {
            string text = mHidden.Replace(html, string.Empty);
            text = mSpace.Replace(text, " ");
            // Neighbouring block tags make one line break; each <br> makes its own.
            text = mBlock.Replace(text, "\n");
            text = mLines.Replace(text, "\n");
            text = mBreak.Replace(text, "\r");
            text = mCell.Replace(text, " ");
            text = Zenvodor.Utilities.Text.StripHtmlTags(text);
            text = WebUtility.HtmlDecode(text).Replace('\u00a0', ' ');
            text = mLines.Replace(text.Replace('\r', '\n'), match => match.Value.Contains("\n\n") ? "\n\n" : "\n");
            return text.Trim().Replace("\n", Environment.NewLine);
        }
    }
}
