using System;
using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Core.Controls
{
    /// <summary>
    /// Signature for handlers of linked tradeskill events, which receive LinkedTradeskillEventArgs.
    /// </summary>
    public delegate void LinkedTradeskillEventHandler(object sender, LinkedTradeskillEventArgs e);

    /// <summary>
    /// Carries the linked tradeskill and the QL to open it at.
    /// </summary>
    public class LinkedTradeskillEventArgs : EventArgs
    {
        private Tradeskill mTradeskill;
        private int mQL;

        public LinkedTradeskillEventArgs(Tradeskill tradeskill, int ql)
        {
            this.mTradeskill = tradeskill;
            this.mQL = ql;
        }

        public Tradeskill Tradeskill
        {
            get
            {
                return this.mTradeskill;
            }
        }

        public int QL
        {
            get
            {
                return this.mQL;
            }
        }
    }
}
