/*
 * Event argument carrying one ICrafterData object, set at construction and exposed read-only
 * through Data.
 */
using System;
using System.Windows.Forms;
using AOCrafter.Core;
namespace AOCrafter.Admin
{
  public class DataEventArgs : EventArgs
  {
    private ICrafterData mData;
    public DataEventArgs( ICrafterData data ) {
      this.mData = data;
    }
    public ICrafterData Data {
      get { return this.mData; }
    }
  }
}
