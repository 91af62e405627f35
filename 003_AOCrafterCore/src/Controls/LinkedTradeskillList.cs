using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Core.Controls
{
    /// <summary>
    /// Signature for handlers of linked tradeskill events, which receive LinkedTradeskillEventArgs.
    /// </summary>
    public delegate void LinkedTradeskillEventHandler(object sender, LinkedTradeskillEventArgs e);
}
