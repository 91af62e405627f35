namespace Zenvodor.Utilities
{
    public enum VersionFormat
    {
        /// <summary>
        /// Major and minor number, e.g. 1.2.
        /// </summary>
        Short
    }
}
