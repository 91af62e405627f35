using System.Collections.Generic;

namespace Zenvodor.Utilities
{
    /// <summary>
    /// The keys and values of one section of an IniDocument.
    /// </summary>
    public class IniSection : Dictionary<string, string>
    {
    }
}
