using System;

namespace Zenvodor.Utilities
{
    public class IniParseException : Exception
    {
        /// <summary>
        /// The message carries the file name, the line number and the quoted text that could not be
        /// read.
        /// </summary>
        public IniParseException(string fileName, int line, string text)
            : base(string.Format("{0}, line {1}: cannot read \"{2}\"", fileName, line, text))
        {
        }
    }
}
