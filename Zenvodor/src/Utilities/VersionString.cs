using System;
using System.Reflection;

namespace Zenvodor.Utilities
{
    public static class VersionString
    {
        /// <summary>
        /// The entry assembly's version in the given format.
        /// </summary>
        public static string Format(VersionFormat format)
        {
            Version version = (Assembly.GetEntryAssembly() ?? typeof(VersionString).Assembly).GetName().Version;
            return version.ToString(2);
        }
    }
}
