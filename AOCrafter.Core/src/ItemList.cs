using System.Collections.Generic;

namespace AOCrafter.Core
{
    /// <summary>
    /// A list of Proc items from both tradeskills and skills.
    /// </summary>
    public class ItemList : List<ProcItem>
    {
        /// <summary>
        /// Only adds an item to the list if it is not already in it.
        /// </summary>
        /// <param name="item"></param>
        new public void Add(ProcItem item)
        {
            // Duplicates are skipped by ProcItem equality. Calls made through a List<ProcItem>
            // reference bypass this method.
            if (!Contains(item))
            {
                base.Add(item);
            }
        }
    }
}
