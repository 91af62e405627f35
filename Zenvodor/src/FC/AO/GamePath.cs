using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Zenvodor.FC.AO
{
    /// <summary>
    /// The dialog that asks for the Anarchy Online folder at start.
    /// </summary>
    public class GamePath : Form
    {
        private GamePath()
        {
            InitializeComponent();
            Text = Application.ProductName;
        }

        /// <summary>
        /// Shows the folder for the user to confirm or change. Returns true with the chosen,
        /// existing folder in path, or false when the user cancels.
        /// </summary>
        public static bool Confirm(ref string path)
        {
            using (var dialog = new GamePath())
            {
                // The given path is shown for confirmation; path is changed only when the user
                // presses OK.
                dialog.pathBox.Text = path;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                path = dialog.pathBox.Text;
                return true;
            }
        }

        private void OnBrowseClicked(object sender, EventArgs e)
        {
            using (var browser = new FolderBrowserDialog())
            {
                browser.Description = "Select the Anarchy Online folder.";
                // The browser starts at the typed folder only when that folder exists.
                if (Directory.Exists(pathBox.Text))
                    browser.SelectedPath = pathBox.Text;
                if (browser.ShowDialog(this) == DialogResult.OK)
                    pathBox.Text = browser.SelectedPath;
            }
        }

        private void OnOKClicked(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so the dialog closes only here, after
            // the folder is found to exist. Enter goes through the same check as the AcceptButton.
            if (Directory.Exists(pathBox.Text))
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, string.Format("The folder \"{0}\" does not exist.", pathBox.Text),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Focus returns to the path box for correction, and the dialog stays open.
                pathBox.Focus();
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private Label pathLabel;
        private TextBox pathBox;
        private Button browseButton;
        private Button okButton;
        private Button cancelButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pathLabel = new Label();
            this.pathBox = new TextBox();
            this.browseButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            // 
            // pathLabel
            // 
            this.pathLabel.AutoSize = true;
            this.pathLabel.Location = new Point(12, 12);
            this.pathLabel.Name = "pathLabel";
            this.pathLabel.Size = new Size(126, 13);
            this.pathLabel.TabIndex = 0;
            this.pathLabel.Text = "Anarchy Online folder:";
            // 
            // pathBox
            // 
            this.pathBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pathBox.Location = new Point(12, 31);
            this.pathBox.Name = "pathBox";
            this.pathBox.Size = new Size(339, 20);
            this.pathBox.TabIndex = 1;
            // 
            // browseButton
            // 
            this.browseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.browseButton.Location = new Point(357, 29);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(75, 23);
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.OnBrowseClicked);
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.Location = new Point(276, 66);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.OnOKClicked);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(357, 66);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // GamePath
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(444, 101);
            this.Controls.Add(this.pathLabel);
            this.Controls.Add(this.pathBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GamePath";
            this.ShowInTaskbar = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Anarchy Online folder";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
