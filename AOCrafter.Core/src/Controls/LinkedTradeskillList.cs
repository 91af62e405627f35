/*
 * A list box shows tradeskills, each paired with a QL, and turns a double click or Enter on the
 * selected row into a LinkedTradeskillClicked event carrying that pair. Add wraps each pair in a
 * private Entry, whose ToString gives the row's text. Items placed in Items by other code are not
 * Entry objects, so selecting them raises nothing.
 */
using System;
using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Core.Controls
{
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

    /// <summary>
    /// Lists tradeskills linked to the items of a step, each with the QL to open it at. A double
    /// click or Enter on an entry raises LinkedTradeskillClicked.
    /// </summary>
    public class LinkedTradeskillList : ListBox
    {
        public event LinkedTradeskillEventHandler LinkedTradeskillClicked;

        public void Add(Tradeskill tradeskill, int ql)
        {
            Items.Add(new Entry(tradeskill, ql));
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // The base call runs first, so ordinary DoubleClick handlers see the click before the
            // linked-tradeskill event is raised.
            base.OnDoubleClick(e);
            OnLinkedTradeskillClicked();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The key is checked after the base call, so KeyDown subscribers get the key first;
            // other keys only move the selection as usual.
            if (e.KeyCode == Keys.Enter)
                OnLinkedTradeskillClicked();
        }

        protected virtual void OnLinkedTradeskillClicked()
        {
            // The as-cast yields null when nothing is selected or the item is not an Entry, and
            // the null check on the event skips raising it when no handler is attached.
            Entry entry = SelectedItem as Entry;
            if (entry != null && LinkedTradeskillClicked != null)
                LinkedTradeskillClicked(this, new LinkedTradeskillEventArgs(entry.Tradeskill, entry.QL));
        }

        private class Entry
        {
            public readonly Tradeskill Tradeskill;
            public readonly int QL;

            public Entry(Tradeskill tradeskill, int ql)
            {
                Tradeskill = tradeskill;
                QL = ql;
            }

            public override string ToString()
            {
                // The row text is the tradeskill's own ToString text with the QL appended, so an
                // entry at QL 200 ends in "(QL 200)".
                return string.Format("{0} (QL {1})", Tradeskill, QL);
            }
        }
    }
}
