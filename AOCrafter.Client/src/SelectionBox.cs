/*
 * A Windows Forms control for picking a tradeskill by group, choosing a quality level and
 * requesting a calculation. Init binds the group names. Each group change rebinds a sorted
 * tradeskill list, and each tradeskill change stores the selection and applies its quality range
 * and enabled state. The slider and the numeric box mirror each other, and the Max toggle disables
 * both. Both combo boxes are owner-drawn, and tradeskill items carry an expansion gradient and
 * tag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using AOCrafter.Core;
using Zenvodor.Controls;
using Zenvodor.Utilities;

namespace AOCrafter.Client
{
    /// <summary>
    /// Hosts the selection controls and re-raises the Calc button click as CalcClicked, with this
    /// control as sender.
    /// </summary>
    public class SelectionBox : UserControl
    {
        /// <summary>
        /// Holds the current selection. Only OnTradeskillChanged writes it, and it stays null until
        /// a tradeskill list has been bound.
        /// </summary>
        private Tradeskill mTradeskill;

        public Tradeskill Tradeskill {
            get { return mTradeskill; }
            set {
                // Assigning null or the current tradeskill does nothing. mTradeskill is not set
                // here; OnTradeskillChanged sets it once the list selection changes.
                if (mTradeskill != value && value != null) {
                    // Group items are plain strings, so this matches the exact group name.
                    int index = groupBox.FindStringExact(value.GroupName);
                    if (index == -1)
                        throw new ArgumentException("Setting Tradeskill failed! Group was not found!");
                    // The group must be selected before the lookup below, because selecting it
                    // raises OnGroupChanged, which rebinds tradeskillBox to this group's list.
                    groupBox.SelectedIndex = index;
                    // Items are matched by their ToString text, so two tradeskills with the same
                    // text in one group resolve to the first.
                    index = tradeskillBox.FindStringExact(value.ToString());
                    if (index == -1)
                        throw new ArgumentException("Setting Tradeskill failed! Tradeskill not found!");
                    // This raises OnTradeskillChanged, which stores mTradeskill and applies the
                    // quality range.
                    tradeskillBox.SelectedIndex = index;
                }
            }
        }

        public int QL {
            // Math.Round rounds halves to even, so 2.5 reads as 2 and 3.5 as 4.
            get { return (int)Math.Round(qlSlider.Value); }
            set { qlSlider.Value = value; }
        }

        /// <summary>
        /// Reads the toggle even while it is disabled for a static-quality tradeskill.
        /// </summary>
        public bool MaxQL {
            get { return maxQLButton.Checked; }
        }

        #region Events
        
        /// <summary>
        /// Backing delegate for CalcClicked. It stays null while nobody subscribes, which
        /// OnCalcClicked checks.
        /// </summary>
        private event EventHandler mCalcButtonClicked;
        
        public event EventHandler CalcClicked {
            add { mCalcButtonClicked += value; }
            remove { mCalcButtonClicked -= value; }
        }

        #endregion

        public SelectionBox() {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the Tradeskill setter. Until then groupBox has no items, so every lookup
        /// returns -1 and the setter throws.
        /// </summary>
        public void Init() {
            // Binding selects the first group and raises OnGroupChanged, which in turn fills the
            // tradeskill list.
            groupBox.DataSource = Tradeskill.GroupNames;
        }

        #region Callbacks

        private void OnGroupChanged(object sender, EventArgs e)
        {
            var group = (string)groupBox.SelectedItem;
            var list = Tradeskill.FromGroup(group);
            // The list is sorted before binding, so its order follows the Tradeskill comparison.
            // Binding then raises OnTradeskillChanged.
            list.Sort();
            tradeskillBox.DataSource = list;
        }

        private void OnTradeskillChanged(object sender, EventArgs e)
        {
            mTradeskill = (Tradeskill)tradeskillBox.SelectedItem;
            // This is null when the group has no tradeskills, and the quality controls are
            // disabled then.
            if (mTradeskill != null) {
                // The slider range is set before the box range. A box clamp then writes a value
                // the slider already accepts. For example, moving from 1..100 to 200..300 makes
                // qlBox.Minimum = 200 raise the box's Maximum and Value to 200, and that value is
                // passed to the slider, whose range is already 200..300.
                qlSlider.Minimum = mTradeskill.LowQL;
                qlSlider.Maximum = mTradeskill.HighQL;
                qlSlider.Enabled = !mTradeskill.StaticQL && !maxQLButton.Checked;
                qlBox.Minimum = mTradeskill.LowQL;
                qlBox.Maximum = mTradeskill.HighQL;
                qlBox.Enabled = !mTradeskill.StaticQL && !maxQLButton.Checked;
                // Max is offered only when the quality is adjustable.
                maxQLButton.Enabled = !mTradeskill.StaticQL;
            }
            else
            {
                Log.Warning("No tradeskill selected!");
                qlSlider.Enabled = false;
                qlBox.Enabled = false;
                maxQLButton.Enabled = false;
            }
        }

        private void QlSliderValueChanged(object sender, EventArgs e)
        {
            // The two handlers feed each other. The loop ends once both hold the same value, since
            // NumericUpDown raises ValueChanged only on a change. A value outside qlBox's
            // Minimum..Maximum throws ArgumentOutOfRangeException.
            qlBox.Value = qlSlider.Value;
        }

        private void QlBoxValueChanged(object sender, EventArgs e)
        {
            // Both controls get the same bounds in OnTradeskillChanged, so the box value always
            // fits the slider range.
            qlSlider.Value = qlBox.Value;
        }

        private void OnMaxQLCheckedChanged(object sender, EventArgs e)
        {
            // Checked changes only by clicking here, and clicking needs the button enabled, which
            // happens only for non-static tradeskills. So re-enabling does not need a StaticQL
            // check.
            qlSlider.Enabled = !maxQLButton.Checked;
            qlBox.Enabled = !maxQLButton.Checked;
        }

        private void OnCalcClicked(object sender, EventArgs e)
        {
            if (mCalcButtonClicked != null)
                mCalcButtonClicked(this, EventArgs.Empty);
        }

        #endregion

        #region Drawing

        private void OnDrawGroup(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            // Index is -1 when nothing is selected. The background is still painted so stale text
            // is cleared.
            if (e.Index < 0)
                return;
            using (var brush = new SolidBrush(e.ForeColor))
            using (var sf = new StringFormat()) {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                // Group items are strings from Tradeskill.GroupNames, so ToString yields the name.
                e.Graphics.DrawString(groupBox.Items[e.Index].ToString(), e.Font, brush, e.Bounds, sf);
            }
            e.DrawFocusRectangle();
        }

        private void OnDrawTradeskill(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
                return;
            // tradeskillBox is bound to a List of Tradeskill in OnGroupChanged, so every item
            // casts.
            Tradeskill tradeskill = (Tradeskill)tradeskillBox.Items[e.Index];
            if (tradeskill == null)
                return;
            Color expColor = Color.Empty;
            string expText = String.Empty;
            // An expansion not listed here keeps Color.Empty and gets no tag or gradient.
            switch (tradeskill.Expansion) {
                case Expansions.Notum_Wars:
                    expColor = Color.Gold;
                    expText = "NW";
                    break;
                case Expansions.Shadowlands:
                    expColor = Color.RoyalBlue;
                    expText = "SL";
                    break;
                case Expansions.Alien_Invasion:
                    expColor = Color.LimeGreen;
                    expText = "AI";
                    break;
                case Expansions.Lost_Eden:
                    expColor = Color.DarkGray;
                    expText = "LE";
                    break;
                case Expansions.Legacy_Of_Xan:
                    expColor = Color.DarkSeaGreen;
                    expText = "LoX";
                    break;
            }
            using (var brush = new SolidBrush(e.ForeColor))
            using (var sf = new StringFormat()) {
                sf.LineAlignment = StringAlignment.Center;
                // mark the tradeskill with it's expansion color and text
                if (expColor != Color.Empty) {
                    // The gradient runs from the item background to the expansion colour. The tag
                    // is right-aligned and the name left-aligned on the same line.
                    using (var expBrush = GradientBrush.Create(e.Bounds, e.BackColor, expColor, GradientMode.Diagonal)) {
                        // Painted over the DrawBackground fill, so a selected item's highlight
                        // colour becomes the start of the gradient.
                        e.Graphics.FillRectangle(expBrush, e.Bounds);
                        sf.Alignment = StringAlignment.Far;
                        e.Graphics.DrawString(expText, e.Font, brush, e.Bounds, sf);
                    }
                }
                // The same StringFormat is reused, so the alignment must be reset after the
                // right-aligned tag.
                sf.Alignment = StringAlignment.Near;
                e.Graphics.DrawString(tradeskill.ToString(), e.Font, brush, e.Bounds, sf);
            }
            e.DrawFocusRectangle();
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private Label groupLabel;
        private Button calcButton;
        private ComboBox groupBox;
        private ComboBox tradeskillBox;
        private Label tsLabel;
        private Slider qlSlider;
        private CheckBox maxQLButton;
        private Label qlLabel;
        private ToolTip toolTip;
        private NumericUpDown qlBox;

        /// <summary>
        /// components owns the ToolTip. The child controls are disposed by base.Dispose through the
        /// Controls collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// All event handlers are wired here. Without this wiring, the group to tradeskill to
        /// quality chain and the slider and box mirroring never run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupLabel = new Label();
            this.groupBox = new ComboBox();
            this.tradeskillBox = new ComboBox();
            this.tsLabel = new Label();
            this.maxQLButton = new CheckBox();
            this.qlLabel = new Label();
            this.calcButton = new Button();
            this.toolTip = new ToolTip(this.components);
            this.qlSlider = new Slider();
            this.qlBox = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.qlBox)).BeginInit();
            this.SuspendLayout();
            // 
            // groupLabel
            // 
            this.groupLabel.AutoSize = true;
            this.groupLabel.Location = new Point(0, 4);
            this.groupLabel.Name = "groupLabel";
            this.groupLabel.Size = new Size(52, 13);
            this.groupLabel.TabIndex = 0;
            this.groupLabel.Text = "Category:";
            this.groupLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // groupBox
            // 
            this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.groupBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.groupBox.FormattingEnabled = true;
            this.groupBox.Location = new Point(60, 1);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new Size(249, 21);
            this.groupBox.TabIndex = 1;
            this.toolTip.SetToolTip(this.groupBox, "Tradeskill Groups");
            this.groupBox.DrawItem += new DrawItemEventHandler(this.OnDrawGroup);
            this.groupBox.SelectedIndexChanged += new EventHandler(this.OnGroupChanged);
            // 
            // tradeskillBox
            // 
            this.tradeskillBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tradeskillBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.tradeskillBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.tradeskillBox.FormattingEnabled = true;
            this.tradeskillBox.Location = new Point(60, 28);
            this.tradeskillBox.Name = "tradeskillBox";
            this.tradeskillBox.Size = new Size(249, 21);
            this.tradeskillBox.TabIndex = 3;
            this.toolTip.SetToolTip(this.tradeskillBox, "Tradeskills in the selected group.");
            this.tradeskillBox.DrawItem += new DrawItemEventHandler(this.OnDrawTradeskill);
            this.tradeskillBox.SelectedIndexChanged += new EventHandler(this.OnTradeskillChanged);
            // 
            // tsLabel
            // 
            this.tsLabel.AutoSize = true;
            this.tsLabel.Location = new Point(0, 31);
            this.tsLabel.Name = "tsLabel";
            this.tsLabel.Size = new Size(55, 13);
            this.tsLabel.TabIndex = 2;
            this.tsLabel.Text = "Tradeskill:";
            this.tsLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // maxQLButton
            // 
            this.maxQLButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.maxQLButton.Appearance = Appearance.Button;
            this.maxQLButton.Location = new Point(267, 55);
            this.maxQLButton.Name = "maxQLButton";
            this.maxQLButton.Size = new Size(42, 21);
            this.maxQLButton.TabIndex = 6;
            this.maxQLButton.Text = "Max";
            this.maxQLButton.TextAlign = ContentAlignment.MiddleCenter;
            this.toolTip.SetToolTip(this.maxQLButton, "Calculate the maximum possible quality of the result, based on your skills.");
            this.maxQLButton.UseVisualStyleBackColor = true;
            this.maxQLButton.CheckedChanged += new EventHandler(this.OnMaxQLCheckedChanged);
            // 
            // qlLabel
            // 
            this.qlLabel.AutoSize = true;
            this.qlLabel.Location = new Point(0, 59);
            this.qlLabel.Name = "qlLabel";
            this.qlLabel.Size = new Size(42, 13);
            this.qlLabel.TabIndex = 4;
            this.qlLabel.Text = "Quality:";
            this.qlLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // calcButton
            // 
            this.calcButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.calcButton.AutoSize = true;
            this.calcButton.Image = AOCrafter.Client.Properties.Resources.Gears1;
            this.calcButton.Location = new Point(315, 0);
            this.calcButton.Name = "calcButton";
            this.calcButton.Size = new Size(76, 76);
            this.calcButton.TabIndex = 7;
            this.toolTip.SetToolTip(this.calcButton, "Calculate!");
            this.calcButton.UseVisualStyleBackColor = true;
            this.calcButton.Click += new EventHandler(this.OnCalcClicked);
            // 
            // qlSlider
            // 
            this.qlSlider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.qlSlider.LabelPosition = LabelPosition.None;
            this.qlSlider.Location = new Point(60, 55);
            this.qlSlider.Name = "qlSlider";
            this.qlSlider.Size = new Size(157, 21);
            this.qlSlider.TabIndex = 5;
            this.toolTip.SetToolTip(this.qlSlider, "The Quality Level of the result.");
            this.qlSlider.ValueChanged += new EventHandler(this.QlSliderValueChanged);
            // 
            // qlBox
            // 
            this.qlBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.qlBox.Location = new Point(221, 56);
            this.qlBox.Name = "qlBox";
            this.qlBox.Size = new Size(42, 20);
            this.qlBox.TabIndex = 8;
            this.qlBox.TextAlign = HorizontalAlignment.Right;
            this.qlBox.ValueChanged += new EventHandler(this.QlBoxValueChanged);
            // 
            // SelectionBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.qlBox);
            this.Controls.Add(this.qlLabel);
            this.Controls.Add(this.maxQLButton);
            this.Controls.Add(this.qlSlider);
            this.Controls.Add(this.tsLabel);
            this.Controls.Add(this.tradeskillBox);
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.calcButton);
            this.Controls.Add(this.groupLabel);
            this.Name = "SelectionBox";
            this.Size = new Size(390, 76);
            ((System.ComponentModel.ISupportInitialize)(this.qlBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
