using System.Windows.Forms;

using AOCrafter.Core;
using AOCrafter.Core.Database;

namespace AOCrafter.Core.Controls
{
    /// <summary>
    /// Signature for handlers of search events, which receive SearchEventArgs.
    /// </summary>
    public delegate void SearchEventHandler(object sender, SearchEventArgs e);
}
