using System.Text.RegularExpressions;

namespace Zenvodor.Utilities
{
    public static class Text
    {
        /// <summary>
        /// The text with every &lt;...&gt; tag removed.
        /// </summary>
        public static string StripHtmlTags(string html)
        {
            return Regex.Replace(html, "<[^>]*>", string.Empty);
        }
    }
}
