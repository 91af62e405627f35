/*
 * Edits the shared Program.MySkills collection in a dialog. The constructor fills the combo box
 * with one Skill per SkillName value and lists the current skills. Selecting a row copies that
 * skill and its value into the editors. Set and Remove change Program.MySkills directly, and each
 * then rebuilds the whole list from it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using AOCrafter.Core;

namespace AOCrafter.Client
{
    /// <summary>
    /// Edits the skills in Program.MySkills: one row a skill and its value. Program saves them on
    /// exit.
    /// </summary>
    public class SettingsForm : Form
    {
        public SettingsForm()
        {
            InitializeComponent();
            // These combo entries are separate Skill objects used only for their Key and display
            // text; none of them is put into Program.MySkills.
            foreach (SkillName key in Enum.GetValues(typeof(SkillName))) {
                Skill skill = new Skill();
                skill.Key = key;
                skillBox.Items.Add(skill);
            }
            // Preselecting the first entry gives OnSetClicked a SelectedItem to cast, and the
            // DropDownList style keeps the user from clearing it.
            skillBox.SelectedIndex = 0;
            ShowSkills();
        }

        private void ShowSkills()
        {
            skillsList.BeginUpdate();
            skillsList.Items.Clear();
            foreach (Skill skill in Program.MySkills) {
                ListViewItem item = new ListViewItem(new string[] { skill.ToString(), skill.Value.ToString() });
                item.Tag = skill;
                skillsList.Items.Add(item);
            }
            skillsList.EndUpdate();
        }

        #region Callbacks

        private void OnSkillSelected(object sender, EventArgs e)
        {
            if (skillsList.SelectedItems.Count == 0)
                return;
            Skill skill = (Skill)skillsList.SelectedItems[0].Tag;
            // The row's skill is matched by display text, because the combo holds different Skill
            // objects than the list does.
            skillBox.SelectedIndex = skillBox.FindStringExact(skill.ToString());
            // The value is capped at the box Maximum of 10000, because NumericUpDown throws on a
            // larger Value; a skill of 12000 shows as 10000.
            valueBox.Value = Math.Min(valueBox.Maximum, skill.Value);
        }

        /// <summary>
        /// Changes the value of a skill in the list, or adds the skill.
        /// </summary>
        private void OnSetClicked(object sender, EventArgs e)
        {
            SkillName key = ((Skill)skillBox.SelectedItem).Key;
            // Lookup is by SkillName, so an existing skill is changed in place instead of being
            // added a second time.
            if (Program.MySkills.Contains(key)) {
                Program.MySkills[key].Value = valueBox.Value;
            }
            else {
                Skill skill = new Skill();
                skill.Key = key;
                skill.Value = valueBox.Value;
                Program.MySkills.Add(skill);
            }
            ShowSkills();
        }

        private void OnRemoveClicked(object sender, EventArgs e)
        {
            // MultiSelect is off, so this removes at most one skill.
            foreach (ListViewItem item in skillsList.SelectedItems)
                Program.MySkills.Remove((Skill)item.Tag);
            ShowSkills();
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components;
        private ListView skillsList;
        private ColumnHeader skillColumn;
        private ColumnHeader valueColumn;
        private ComboBox skillBox;
        private NumericUpDown valueBox;
        private Button setButton;
        private Button removeButton;
        private Button closeButton;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Close has DialogResult OK and is also the CancelButton, so both the button and Esc close
        /// the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.skillsList = new ListView();
            this.skillColumn = new ColumnHeader();
            this.valueColumn = new ColumnHeader();
            this.skillBox = new ComboBox();
            this.valueBox = new NumericUpDown();
            this.setButton = new Button();
            this.removeButton = new Button();
            this.closeButton = new Button();
            this.toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.valueBox)).BeginInit();
            this.SuspendLayout();
            // 
            // skillsList
            // 
            this.skillsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.skillsList.Columns.AddRange(new ColumnHeader[] {
                this.skillColumn,
                this.valueColumn});
            this.skillsList.FullRowSelect = true;
            this.skillsList.HideSelection = false;
            this.skillsList.Location = new Point(9, 9);
            this.skillsList.MultiSelect = false;
            this.skillsList.Name = "skillsList";
            this.skillsList.Size = new Size(306, 220);
            this.skillsList.TabIndex = 0;
            this.skillsList.UseCompatibleStateImageBehavior = false;
            this.skillsList.View = View.Details;
            this.skillsList.SelectedIndexChanged += new EventHandler(this.OnSkillSelected);
            // 
            // skillColumn
            // 
            this.skillColumn.Text = "Skill";
            this.skillColumn.Width = 200;
            // 
            // valueColumn
            // 
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 80;
            // 
            // skillBox
            // 
            this.skillBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.skillBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.skillBox.FormattingEnabled = true;
            this.skillBox.Location = new Point(9, 236);
            this.skillBox.Name = "skillBox";
            this.skillBox.Size = new Size(180, 21);
            this.skillBox.TabIndex = 1;
            this.toolTip.SetToolTip(this.skillBox, "The skill to add or change.");
            // 
            // valueBox
            // 
            this.valueBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.valueBox.Location = new Point(195, 237);
            this.valueBox.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.valueBox.Name = "valueBox";
            this.valueBox.Size = new Size(60, 20);
            this.valueBox.TabIndex = 2;
            this.toolTip.SetToolTip(this.valueBox, "Your value of the skill.");
            // 
            // setButton
            // 
            this.setButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.setButton.Location = new Point(261, 235);
            this.setButton.Name = "setButton";
            this.setButton.Size = new Size(54, 23);
            this.setButton.TabIndex = 3;
            this.setButton.Text = "Set";
            this.toolTip.SetToolTip(this.setButton, "Adds the skill, or changes its value.");
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new EventHandler(this.OnSetClicked);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.removeButton.Location = new Point(9, 266);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new Size(75, 23);
            this.removeButton.TabIndex = 4;
            this.removeButton.Text = "Remove";
            this.toolTip.SetToolTip(this.removeButton, "Removes the selected skill.");
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new EventHandler(this.OnRemoveClicked);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.OK;
            this.closeButton.Location = new Point(240, 266);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(75, 23);
            this.closeButton.TabIndex = 5;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new Size(324, 298);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.setButton);
            this.Controls.Add(this.valueBox);
            this.Controls.Add(this.skillBox);
            this.Controls.Add(this.skillsList);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Settings: My Skills";
            ((System.ComponentModel.ISupportInitialize)(this.valueBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
