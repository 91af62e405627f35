/*
 * A modal error dialog built in code. The private constructor fills the icon, message and details
 * from an exception, and the static Show is the only way to create one, disposing it once
 * ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// Tells the user of an error: its message, and below it the full details (type, message,
    /// stack trace and inner exceptions) to copy into a report.
    /// </summary>
    public class ExceptionDialog : Form
    {
        private ExceptionDialog(Exception exception)
        {
            InitializeComponent();
            Text = Application.ProductName;
            iconBox.Image = SystemIcons.Error.ToBitmap();
            // A null exception still gets a readable message, so callers need not check first.
            if (exception == null)
            {
                messageLabel.Text = "An unknown error occurred.";
                detailsBox.Text = "No details are known.";
            }
            else
            {
                messageLabel.Text = exception.Message;
                // CRLF pairs are turned into LF first, so the second Replace does not double them;
                // every break then becomes the platform newline, which the multiline box shows as
                // a line break.
                detailsBox.Text = exception.ToString().Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
            }
        }

        /// <summary>
        /// Shows the dialog until the user closes it; exception may be null.
        /// </summary>
        public static DialogResult Show(Exception exception)
        {
            // The using block disposes the form and its controls once the modal loop ends.
            using (var dialog = new ExceptionDialog(exception))
            {
                return dialog.ShowDialog();
            }
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private PictureBox iconBox;
        private Label messageLabel;
        private TextBox detailsBox;
        private Button okButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// okButton is both AcceptButton and CancelButton, so Enter and Esc each close the dialog
        /// with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.iconBox = new PictureBox();
            this.messageLabel = new Label();
            this.detailsBox = new TextBox();
            this.okButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).BeginInit();
            this.SuspendLayout();
            // 
            // iconBox
            // 
            this.iconBox.Location = new Point(12, 12);
            this.iconBox.Name = "iconBox";
            this.iconBox.Size = new Size(32, 32);
            this.iconBox.TabIndex = 0;
            this.iconBox.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.messageLabel.AutoEllipsis = true;
            this.messageLabel.Location = new Point(54, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(418, 44);
            this.messageLabel.TabIndex = 1;
            // 
            // detailsBox
            // 
            this.detailsBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.detailsBox.Location = new Point(12, 62);
            this.detailsBox.Multiline = true;
            this.detailsBox.Name = "detailsBox";
            this.detailsBox.ReadOnly = true;
            this.detailsBox.ScrollBars = ScrollBars.Both;
            this.detailsBox.Size = new Size(460, 180);
            this.detailsBox.TabIndex = 2;
            this.detailsBox.WordWrap = false;
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(397, 250);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // ExceptionDialog
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(484, 285);
            this.Controls.Add(this.iconBox);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.detailsBox);
            this.Controls.Add(this.okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 200);
            this.Name = "ExceptionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Error";
            ((System.ComponentModel.ISupportInitialize)(this.iconBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
