using System;
using System.IO;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// A plain text log file. Each message is appended as one dated line with its level; nothing is
    /// written before Start.
    /// </summary>
    public static class Log
    {
        private static readonly object mLock = new object();
        private static string mFile;

        public static void Start(string fileName, string directory)
        {
            Directory.CreateDirectory(directory);
            mFile = Path.Combine(directory, fileName);
            Write("Start", "Log started");
        }

        public static void Warning(string format, params object[] args)
        {
            Write("Warning", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("Error", format, args);
        }

        public static void Fatal(string format, params object[] args)
        {
            Write("Fatal", format, args);
        }

        private static void Write(string level, string format, params object[] args)
        {
            if (mFile == null)
                return;

            // A message without arguments is taken as it is, so braces in it need no escaping.
            string message = args.Length == 0 ? format : string.Format(format, args);
            lock (mLock)
            {
                File.AppendAllText(mFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}: {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
