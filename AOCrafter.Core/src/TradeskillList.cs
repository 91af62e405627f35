/*
 * Keeps a list of tradeskills in which adding one already present, by Contains equality, is
 * ignored.
 */
namespace AOCrafter.Core
{
    using System;
    using System.Collections.Generic;

    public class TradeskillList : List<Tradeskill>
    {
        public new void Add(Tradeskill tradeskill)
        {
            if (!base.Contains(tradeskill))
            {
                base.Add(tradeskill);
            }
        }
    }
}
