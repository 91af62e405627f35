/*
 * A search box control that looks up tradeskills from words typed into a text box. Enter or the
 * Search button splits the text on spaces, fills the result list with whatever Tradeskill.Search
 * returns, and then adds the text to the search history and writes it out. Choosing an entry in
 * the list raises SelectionChanged, and handlers read the choice from SelectedTradeskill. The
 * constructor reads the history and hands the text box to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Client
{
    /// <summary>
    /// Finds the tradeskills whose processes use items matching the search words. Picking one
    /// raises SelectionChanged.
    /// </summary>
    public class TradeskillSearchBox : UserControl
    {
        public Tradeskill SelectedTradeskill {
            // Null when nothing is selected, because the "as" cast gives null when SelectedItem is
            // null.
            get { return resultList.SelectedItem as Tradeskill; }
        }

        public event EventHandler SelectionChanged;

        public TradeskillSearchBox()
        {
            // InitializeComponent has to run first so that searchText exists before
            // SearchHistory.Prepare gets it.
            InitializeComponent();
            SearchHistory.Read();
            SearchHistory.Prepare(searchText);
        }

        /// <summary>
        /// Lists the tradeskills found for the words in the text box and adds the text to the
        /// search history. An empty text does nothing.
        /// </summary>
        private void Search()
        {
            string text = searchText.Text.Trim();
            if (text.Length == 0)
                return;

            // BeginUpdate and EndUpdate stop the list from redrawing after each added item.
            resultList.BeginUpdate();
            resultList.Items.Clear();
            // Trim has already removed the outer spaces, and RemoveEmptyEntries drops the empty
            // pieces that doubled spaces would leave, so "steel  bar" gives the two words "steel"
            // and "bar".
            foreach (Tradeskill tradeskill in Tradeskill.Search(text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                resultList.Items.Add(tradeskill);
            resultList.EndUpdate();

            // Only a non-empty search reaches this point, so blank text is never added to the
            // history.
            SearchHistory.Add(text);
            SearchHistory.Write();
        }

        #region Callbacks

        private void OnSearchClicked(object sender, EventArgs e)
        {
            Search();
        }

        private void OnSearchKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) {
                // Marking the key press as handled keeps Enter from also going on to the text box.
                e.SuppressKeyPress = true;
                Search();
            }
        }

        private void OnResultSelected(object sender, EventArgs e)
        {
            // clearing the list for a new search deselects without a pick
            if (SelectedTradeskill != null && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private TextBox searchText;
        private Button searchButton;
        private ListBox resultList;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.searchText = new TextBox();
            this.searchButton = new Button();
            this.resultList = new ListBox();
            this.toolTip = new ToolTip(this.components);
            this.SuspendLayout();
            // 
            // searchText
            // 
            this.searchText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.searchText.Location = new Point(3, 4);
            this.searchText.Name = "searchText";
            this.searchText.Size = new Size(186, 20);
            this.searchText.TabIndex = 0;
            this.toolTip.SetToolTip(this.searchText, "Words of the item names to search for.");
            this.searchText.KeyDown += new KeyEventHandler(this.OnSearchKeyDown);
            // 
            // searchButton
            // 
            this.searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.searchButton.Location = new Point(192, 2);
            this.searchButton.Name = "searchButton";
            this.searchButton.Size = new Size(55, 23);
            this.searchButton.TabIndex = 1;
            this.searchButton.Text = "Search";
            this.searchButton.UseVisualStyleBackColor = true;
            this.searchButton.Click += new EventHandler(this.OnSearchClicked);
            // 
            // resultList
            // 
            this.resultList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.resultList.FormattingEnabled = true;
            this.resultList.IntegralHeight = false;
            this.resultList.Location = new Point(3, 30);
            this.resultList.Name = "resultList";
            this.resultList.Size = new Size(244, 167);
            this.resultList.TabIndex = 2;
            this.toolTip.SetToolTip(this.resultList, "Tradeskills that use the items found.");
            this.resultList.SelectedIndexChanged += new EventHandler(this.OnResultSelected);
            // 
            // TradeskillSearchBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.resultList);
            this.Controls.Add(this.searchButton);
            this.Controls.Add(this.searchText);
            this.Name = "TradeskillSearchBox";
            this.Size = new Size(250, 200);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
