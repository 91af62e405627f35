/*
 * Event argument carrying an array of ICrafterData items, stored by reference as passed and
 * exposed read-only.
 */
using System;
using AOCrafter.Core;

namespace AOCrafter.Admin
{
  public class ItemsEventArgs : EventArgs
  {
    private ICrafterData[] mItems;
    public ItemsEventArgs( ICrafterData[] items ) {
      this.mItems = items;
    }
    public ICrafterData[] Items {
      get { return this.mItems; }
    }
  }
}
