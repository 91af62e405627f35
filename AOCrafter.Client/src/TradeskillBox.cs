/*
 * Shows one tradeskill calculated at a chosen QL. SetTradeskill or a QL change recalculates the
 * tradeskill. ShowSteps then lists the selected path, totals base items and skills for the
 * summary, and selects a row. Selecting a row runs ShowStep, which fills the alternatives buttons,
 * the item HTML and the linked tradeskills. ShowStep also records in mOwner the node collection
 * that holds the shown step, and picking an alternative changes that collection's SelectedIndex
 * and recalculates. mUpdating stops QL values set by the code from recalculating through the QL
 * box event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using AOCrafter.Client.Data;
using AOCrafter.Core;
using AOCrafter.Core.Controls;
using Zenvodor.Controls.HtmlRenderer;
using Zenvodor.Data.AO;

namespace AOCrafter.Client
{
    /// <summary>
    /// Shows how a tradeskill is made at a QL: the steps of the selected path, the alternatives,
    /// item info and linked tradeskills of the selected step, and a summary of the whole path.
    /// </summary>
    public class TradeskillBox : UserControl
    {
        /// <summary>
        /// Set by SetTradeskill; QL box changes are ignored while it is null.
        /// </summary>
        private Tradeskill mTradeskill;
        /// <summary>
        /// The collection holding the step shown by ShowStep: the top-level nodes, or some step's
        /// Sources or Targets. Picking an alternative sets its SelectedIndex.
        /// </summary>
        private ProcessNodeCollection mOwner;
        /// <summary>
        /// One instance, refilled by ShowStep for each shown step and read by the option handlers.
        /// </summary>
        private readonly ProcessOptionManager mOptions = new ProcessOptionManager();
        /// <summary>
        /// True while the code itself sets the QL box, so OnQLBoxChanged does not recalculate.
        /// </summary>
        private bool mUpdating;

        /// <summary>
        /// SetQL keeps this within the tradeskill's LowQL..HighQL range.
        /// </summary>
        public int QL {
            get { return (int)qlBox.Value; }
        }

        /// <summary>
        /// Passes through to the split between the steps list and the tab pages.
        /// </summary>
        public int SplitterDistance {
            get { return splitContainer.SplitterDistance; }
            set { splitContainer.SplitterDistance = value; }
        }

        /// <summary>
        /// Raised after the user changes the QL or a max search succeeds. It is not raised for a
        /// fixed QL set by SetTradeskill or after an option pick.
        /// </summary>
        public event EventHandler QLChanged;

        public TradeskillBox() {
            InitializeComponent();
        }

        /// <summary>
        /// Calculates the tradeskill at ql, or with max at the highest QL that Program.MySkills
        /// allow, and shows the result.
        /// </summary>
        public void SetTradeskill(Tradeskill tradeskill, int ql, bool max)
        {
            mTradeskill = tradeskill;
            // Bounds and value are set under the flag, so ValueChanged events raised by them do
            // not recalculate before the new range is in place.
            mUpdating = true;
            qlBox.Minimum = tradeskill.LowQL;
            qlBox.Maximum = tradeskill.HighQL;
            qlBox.Enabled = !tradeskill.StaticQL;
            // ql is clamped to the new range; 250 with a HighQL of 200 shows 200.
            SetQL(ql);
            mUpdating = false;

            if (max) {
                // On success, the QL of the path's final result goes into the box. ShowSteps is
                // then called directly, because the calculation has already run for that QL.
                if (tradeskill.Calculate(Program.MySkills)) {
                    SetQL(tradeskill.Nodes.SelectedNode.Process.FinalResult.QL);
                    ShowSteps(null);
                    OnQLChanged();
                    return;
                }
                // On failure the message is shown and the code falls through to calculate at the
                // requested ql.
                MessageBox.Show(GetMaxQLMessage(), "Max QL", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            Calculate(null);
        }

        private void SetQL(int ql)
        {
            // The flag is saved and restored instead of cleared, so a call made inside
            // SetTradeskill leaves it set.
            bool updating = mUpdating;
            mUpdating = true;
            // Clamped because NumericUpDown throws when Value is outside Minimum..Maximum.
            qlBox.Value = Math.Max(qlBox.Minimum, Math.Min(qlBox.Maximum, ql));
            mUpdating = updating;
        }

        private void OnQLChanged()
        {
            if (QLChanged != null)
                QLChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Names the skills the tradeskill needs that are not set; when all are set, they are too
        /// low for any QL.
        /// </summary>
        private string GetMaxQLMessage()
        {
            List<string> missing = new List<string>();
            FindMissingSkills(mTradeskill.Nodes, missing);
            if (missing.Count > 0)
                return string.Format("Unable to calculate the max QL: {0} not set. Add your skills in the settings.", string.Join(", ", missing.ToArray()));
            return "Your skills are too low for any QL of this tradeskill.";
        }

        private void FindMissingSkills(ProcessNodeCollection nodes, List<string> missing)
        {
            // This walks every node, including alternatives off the selected path, recursing into
            // Sources and Targets. Names are compared as text, so a skill two steps need is listed
            // once.
            foreach (ProcessNode node in nodes) {
                foreach (Skill skill in node.Process.Skills) {
                    if (!Program.MySkills.Contains(skill.Key) && !missing.Contains(skill.ToString()))
                        missing.Add(skill.ToString());
                }
                FindMissingSkills(node.Sources, missing);
                FindMissingSkills(node.Targets, missing);
            }
        }

        private void Calculate(ProcessNode select)
        {
            Cursor = Cursors.WaitCursor;
            // The whole tradeskill is recalculated at the box's QL before the rows are rebuilt
            // from it.
            mTradeskill.Calculate(QL);
            ShowSteps(select);
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Lists the steps of the selected path in the order they are made, selects the given node
        /// (or the last step) and fills the summary.
        /// </summary>
        private void ShowSteps(ProcessNode select)
        {
            // These collect the summary tab's totals: base items keyed by item with QL and count,
            // and skills keyed by name with the value each step needs.
            SummaryList<ProcItem> items = new SummaryList<ProcItem>();
            SummaryList<SkillName> skills = new SummaryList<SkillName>();
            ListViewItem selected = null;

            stepsList.BeginUpdate();
            stepsList.Items.Clear();
            foreach (ProcessNode node in mTradeskill.Nodes.EnumProcesses()) {
                Process process = node.Process;
                List<string> needed = new List<string>();
                foreach (Skill skill in process.Skills) {
                    needed.Add(string.Format("{0} {1}", skill, skill.FinalValue));
                    skills.Add(skill.Key, skill.FinalValue, 1);
                }
                // The first column is the step's 1-based position, taken from the row count before
                // this row is added.
                ListViewItem item = new ListViewItem(new string[] {
                    (stepsList.Items.Count + 1).ToString(),
                    FormatItem(process.FinalSource),
                    FormatItem(process.FinalTarget),
                    FormatItem(process.FinalResult),
                    string.Join(", ", needed.ToArray()),
                    node.RealCount.ToString() });
                item.Tag = node;
                stepsList.Items.Add(item);
                // The node to reselect is matched by reference, so after an option pick the chosen
                // alternative's row becomes selected.
                if (ReferenceEquals(node, select))
                    selected = item;

                // an item that no step of the path makes has to be at hand
                if (node.Sources.SelectedNode == null)
                    items.Add(process.Source, process.FinalSource.QL, node.RealCount);
                if (node.Targets.SelectedNode == null)
                    items.Add(process.Target, process.FinalTarget.QL, node.RealCount);
            }
            stepsList.EndUpdate();

            summaryList.BeginUpdate();
            summaryList.Items.Clear();
            foreach (SummaryNode<ProcItem> node in items) {
                // Each base item's name is read from its item info interpolated at the summed QL
                // value.
                ItemInfo info = ItemParser.Interpolate(node.Item.GetItemRef(node.Value));
                summaryList.Items.Add(new ListViewItem(new string[] { info.Name, node.Count.ToString(), "QL " + node.Value }));
            }
            foreach (SummaryNode<SkillName> node in skills)
                summaryList.Items.Add(new ListViewItem(new string[] { Skill.GetName(node.Item), string.Empty, node.Value.ToString() }));
            summaryList.EndUpdate();

            // With no match, the last step is selected. Setting Selected raises
            // SelectedIndexChanged, which calls ShowStep. With no steps at all, ShowStep(null)
            // clears the step panes.
            if (selected == null && stepsList.Items.Count > 0)
                selected = stepsList.Items[stepsList.Items.Count - 1];
            if (selected != null)
                selected.Selected = true;
            else
                ShowStep(null);
        }

        private static string FormatItem(ItemInfo info)
        {
            return string.Format("{0} (QL {1})", info.Name, info.QL);
        }

        /// <summary>
        /// Shows the alternatives, the item info and the linked tradeskills of one step.
        /// </summary>
        private void ShowStep(ProcessNode node)
        {
            // Everything is cleared first, so a null node leaves the buttons disabled and the
            // panes empty.
            sourceButton.Enabled = targetButton.Enabled = resultButton.Enabled = false;
            infoPanel.Text = string.Empty;
            linkedList.Items.Clear();
            if (node == null)
                return;

            Process process = node.Process;
            // This defaults to the top-level nodes. The loop replaces it with the Sources or
            // Targets of any path step that holds this node by reference; if several do, the last
            // one found wins.
            mOwner = mTradeskill.Nodes;
            foreach (ProcessNode step in mTradeskill.Nodes.EnumProcesses()) {
                if (step.Sources.Exists(n => ReferenceEquals(n, node)))
                    mOwner = step.Sources;
                if (step.Targets.Exists(n => ReferenceEquals(n, node)))
                    mOwner = step.Targets;
            }
            // Each button is enabled only when ParseOptions found alternatives of that kind.
            mOptions.ParseOptions(mOwner, process);
            sourceButton.Enabled = mOptions.Sources.Count > 0;
            targetButton.Enabled = mOptions.Targets.Count > 0;
            resultButton.Enabled = mOptions.Results.Count > 0;

            infoPanel.Text = process.FinalSource.ToHtml() + process.FinalTarget.ToHtml() + process.FinalResult.ToHtml();

            // Linked tradeskills are searched for each item at the QL computed for it.
            AddLinked(process.Source, process.FinalSource.QL);
            AddLinked(process.Target, process.FinalTarget.QL);
            AddLinked(process.Result, process.FinalResult.QL);
        }

        private void AddLinked(ProcItem item, int ql)
        {
            // Each tradeskill found is stored with the item's QL, which is passed on when it is
            // opened.
            foreach (Tradeskill tradeskill in Tradeskill.Search(item, mTradeskill))
                linkedList.Add(tradeskill, ql);
        }

        #region Callbacks

        private void OnQLBoxChanged(object sender, EventArgs e)
        {
            // Skips changes made by SetQL or SetTradeskill and any made before a tradeskill is
            // set.
            if (mUpdating || mTradeskill == null)
                return;
            Calculate(null);
            OnQLChanged();
        }

        private void OnStepSelected(object sender, EventArgs e)
        {
            // SelectedIndexChanged also fires when the selection is cleared, as in ShowSteps; such
            // calls show nothing.
            if (stepsList.SelectedItems.Count > 0)
                ShowStep((ProcessNode)stepsList.SelectedItems[0].Tag);
        }

        private void OnOptionsClicked(object sender, EventArgs e)
        {
            // The QLs passed to CreateMenu come from the node currently selected in mOwner.
            Process process = mOwner[mOwner.SelectedIndex].Process;
            ContextMenuStrip menu;
            // All three buttons share this handler; sender decides which option list is shown.
            if (sender == sourceButton)
                menu = mOptions.Sources.CreateMenu(process.FinalSource.QL);
            else if (sender == targetButton)
                menu = mOptions.Targets.CreateMenu(process.FinalTarget.QL);
            else
                menu = mOptions.Results.CreateMenu(process.FinalResult.QL);
            // Each menu is built fresh, so click handlers are attached every time before it opens.
            HookOptions(menu.Items);
            Control button = (Control)sender;
            // Opens just below the clicked button.
            menu.Show(button, 0, button.Height);
        }

        private void HookOptions(ToolStripItemCollection items)
        {
            // Items with submenus are recursed into; only leaf items get the click handler.
            foreach (ToolStripMenuItem item in items) {
                if (item.DropDownItems.Count > 0)
                    HookOptions(item.DropDownItems);
                else
                    item.Click += OnOptionPicked;
            }
        }

        private void OnOptionPicked(object sender, EventArgs e)
        {
            // The item's Tag carries the option. Its Index selects the alternative in mOwner, then
            // the tradeskill is recalculated at the same QL and that node is reselected.
            ProcessOption option = (ProcessOption)((ToolStripItem)sender).Tag;
            mOwner.SelectedIndex = option.Index;
            Calculate(mOwner[option.Index]);
        }

        private void OnLinkedTradeskillClicked(object sender, LinkedTradeskillEventArgs e)
        {
            // Opening is left to Program, with the QL stored in the linked list.
            Program.OpenLinkedTradeskill(e.Tradeskill, e.QL);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private Label qlLabel;
        private NumericUpDown qlBox;
        private Label optionsLabel;
        private Button sourceButton;
        private Button targetButton;
        private Button resultButton;
        private SplitContainer splitContainer;
        private ListView stepsList;
        private ColumnHeader stepColumn;
        private ColumnHeader sourceColumn;
        private ColumnHeader targetColumn;
        private ColumnHeader resultColumn;
        private ColumnHeader skillsColumn;
        private ColumnHeader countColumn;
        private TabControl tabControl;
        private TabPage infoPage;
        private TabPage summaryPage;
        private TabPage linkedPage;
        private HtmlPanel infoPanel;
        private ListView summaryList;
        private ColumnHeader nameColumn;
        private ColumnHeader amountColumn;
        private ColumnHeader valueColumn;
        private LinkedTradeskillList linkedList;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The QL box and alternatives buttons sit in the 28-pixel top padding. The split container
        /// fills the rest, with the steps list above the Items, Summary and Linked tradeskills
        /// tabs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.qlLabel = new Label();
            this.qlBox = new NumericUpDown();
            this.optionsLabel = new Label();
            this.sourceButton = new Button();
            this.targetButton = new Button();
            this.resultButton = new Button();
            this.splitContainer = new SplitContainer();
            this.stepsList = new ListView();
            this.stepColumn = new ColumnHeader();
            this.sourceColumn = new ColumnHeader();
            this.targetColumn = new ColumnHeader();
            this.resultColumn = new ColumnHeader();
            this.skillsColumn = new ColumnHeader();
            this.countColumn = new ColumnHeader();
            this.tabControl = new TabControl();
            this.infoPage = new TabPage();
            this.summaryPage = new TabPage();
            this.linkedPage = new TabPage();
            this.infoPanel = new HtmlPanel();
            this.summaryList = new ListView();
            this.nameColumn = new ColumnHeader();
            this.amountColumn = new ColumnHeader();
            this.valueColumn = new ColumnHeader();
            this.linkedList = new LinkedTradeskillList();
            this.toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.qlBox)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // qlLabel
            // 
            this.qlLabel.AutoSize = true;
            this.qlLabel.Location = new Point(0, 5);
            this.qlLabel.Name = "qlLabel";
            this.qlLabel.Size = new Size(42, 13);
            this.qlLabel.TabIndex = 0;
            this.qlLabel.Text = "Quality:";
            // 
            // qlBox
            // 
            this.qlBox.Location = new Point(48, 2);
            this.qlBox.Name = "qlBox";
            this.qlBox.Size = new Size(52, 20);
            this.qlBox.TabIndex = 1;
            this.toolTip.SetToolTip(this.qlBox, "The Quality Level of the result.");
            this.qlBox.ValueChanged += new EventHandler(this.OnQLBoxChanged);
            // 
            // optionsLabel
            // 
            this.optionsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.optionsLabel.AutoSize = true;
            this.optionsLabel.Location = new Point(200, 5);
            this.optionsLabel.Name = "optionsLabel";
            this.optionsLabel.Size = new Size(68, 13);
            this.optionsLabel.TabIndex = 2;
            this.optionsLabel.Text = "Alternatives:";
            // 
            // sourceButton
            // 
            this.sourceButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.sourceButton.Enabled = false;
            this.sourceButton.Location = new Point(272, 0);
            this.sourceButton.Name = "sourceButton";
            this.sourceButton.Size = new Size(62, 23);
            this.sourceButton.TabIndex = 3;
            this.sourceButton.Text = "Source";
            this.toolTip.SetToolTip(this.sourceButton, "Other sources for the selected step.");
            this.sourceButton.UseVisualStyleBackColor = true;
            this.sourceButton.Click += new EventHandler(this.OnOptionsClicked);
            // 
            // targetButton
            // 
            this.targetButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.targetButton.Enabled = false;
            this.targetButton.Location = new Point(336, 0);
            this.targetButton.Name = "targetButton";
            this.targetButton.Size = new Size(62, 23);
            this.targetButton.TabIndex = 4;
            this.targetButton.Text = "Target";
            this.toolTip.SetToolTip(this.targetButton, "Other targets for the selected step.");
            this.targetButton.UseVisualStyleBackColor = true;
            this.targetButton.Click += new EventHandler(this.OnOptionsClicked);
            // 
            // resultButton
            // 
            this.resultButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.resultButton.Enabled = false;
            this.resultButton.Location = new Point(400, 0);
            this.resultButton.Name = "resultButton";
            this.resultButton.Size = new Size(62, 23);
            this.resultButton.TabIndex = 5;
            this.resultButton.Text = "Result";
            this.toolTip.SetToolTip(this.resultButton, "Other results for the selected step.");
            this.resultButton.UseVisualStyleBackColor = true;
            this.resultButton.Click += new EventHandler(this.OnOptionsClicked);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.stepsList);
            this.splitContainer.Panel2.Controls.Add(this.tabControl);
            this.splitContainer.SplitterDistance = 200;
            this.splitContainer.TabIndex = 6;
            // 
            // stepsList
            // 
            this.stepsList.Columns.AddRange(new ColumnHeader[] {
                this.stepColumn,
                this.sourceColumn,
                this.targetColumn,
                this.resultColumn,
                this.skillsColumn,
                this.countColumn});
            this.stepsList.Dock = DockStyle.Fill;
            this.stepsList.FullRowSelect = true;
            this.stepsList.HideSelection = false;
            this.stepsList.MultiSelect = false;
            this.stepsList.Name = "stepsList";
            this.stepsList.TabIndex = 0;
            this.stepsList.UseCompatibleStateImageBehavior = false;
            this.stepsList.View = View.Details;
            this.stepsList.SelectedIndexChanged += new EventHandler(this.OnStepSelected);
            // 
            // stepColumn
            // 
            this.stepColumn.Text = "#";
            this.stepColumn.Width = 24;
            // 
            // sourceColumn
            // 
            this.sourceColumn.Text = "Source";
            this.sourceColumn.Width = 110;
            // 
            // targetColumn
            // 
            this.targetColumn.Text = "Target";
            this.targetColumn.Width = 110;
            // 
            // resultColumn
            // 
            this.resultColumn.Text = "Result";
            this.resultColumn.Width = 110;
            // 
            // skillsColumn
            // 
            this.skillsColumn.Text = "Skills";
            this.skillsColumn.Width = 120;
            // 
            // countColumn
            // 
            this.countColumn.Text = "Count";
            this.countColumn.Width = 45;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.infoPage);
            this.tabControl.Controls.Add(this.summaryPage);
            this.tabControl.Controls.Add(this.linkedPage);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.TabIndex = 0;
            // 
            // infoPage
            // 
            this.infoPage.Controls.Add(this.infoPanel);
            this.infoPage.Name = "infoPage";
            this.infoPage.TabIndex = 0;
            this.infoPage.Text = "Items";
            this.infoPage.UseVisualStyleBackColor = true;
            // 
            // summaryPage
            // 
            this.summaryPage.Controls.Add(this.summaryList);
            this.summaryPage.Name = "summaryPage";
            this.summaryPage.TabIndex = 1;
            this.summaryPage.Text = "Summary";
            this.summaryPage.UseVisualStyleBackColor = true;
            // 
            // linkedPage
            // 
            this.linkedPage.Controls.Add(this.linkedList);
            this.linkedPage.Name = "linkedPage";
            this.linkedPage.TabIndex = 2;
            this.linkedPage.Text = "Linked tradeskills";
            this.linkedPage.UseVisualStyleBackColor = true;
            // 
            // infoPanel
            // 
            this.infoPanel.Dock = DockStyle.Fill;
            this.infoPanel.Name = "infoPanel";
            this.infoPanel.TabIndex = 0;
            // 
            // summaryList
            // 
            this.summaryList.Columns.AddRange(new ColumnHeader[] {
                this.nameColumn,
                this.amountColumn,
                this.valueColumn});
            this.summaryList.Dock = DockStyle.Fill;
            this.summaryList.FullRowSelect = true;
            this.summaryList.Name = "summaryList";
            this.summaryList.TabIndex = 0;
            this.summaryList.UseCompatibleStateImageBehavior = false;
            this.summaryList.View = View.Details;
            // 
            // nameColumn
            // 
            this.nameColumn.Text = "Base item / Skill";
            this.nameColumn.Width = 250;
            // 
            // amountColumn
            // 
            this.amountColumn.Text = "Count";
            this.amountColumn.Width = 60;
            // 
            // valueColumn
            // 
            this.valueColumn.Text = "QL / Value";
            this.valueColumn.Width = 100;
            // 
            // linkedList
            // 
            this.linkedList.Dock = DockStyle.Fill;
            this.linkedList.Name = "linkedList";
            this.linkedList.TabIndex = 0;
            this.toolTip.SetToolTip(this.linkedList, "Tradeskills that make the items of the selected step. Double-click to open one.");
            this.linkedList.LinkedTradeskillClicked += new LinkedTradeskillEventHandler(this.OnLinkedTradeskillClicked);
            // 
            // TradeskillBox
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.resultButton);
            this.Controls.Add(this.targetButton);
            this.Controls.Add(this.sourceButton);
            this.Controls.Add(this.optionsLabel);
            this.Controls.Add(this.qlBox);
            this.Controls.Add(this.qlLabel);
            this.Name = "TradeskillBox";
            this.Padding = new Padding(0, 28, 0, 0);
            this.Size = new Size(462, 403);
            ((System.ComponentModel.ISupportInitialize)(this.qlBox)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
