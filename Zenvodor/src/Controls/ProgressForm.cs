using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// A progress window for long work done on the UI thread: a status line, one row per task
    /// and an overall bar in which each task counts by its weight. The caller shows it, adds
    /// tasks, moves their values, checks Cancelled and calls Finish at the end.
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly List<ProgressTask> mTasks = new List<ProgressTask>();
        private bool mCanBeCancelled;
        private bool mCancelled;
        private bool mFinished;
        private int mAutoCloseDelay;

        public ProgressForm()
        {
            InitializeComponent();
            Text = Application.ProductName;
        }

        public string Status
        {
            get { return statusLabel.Text; }
            set { statusLabel.Text = value; statusLabel.Update(); }
        }

        /// <summary>
        /// Whether the Cancel button may be used now. A click while this is false changes nothing.
        /// </summary>
        public bool CanBeCancelled
        {
            get { return mCanBeCancelled; }
            set
            {
                mCanBeCancelled = value;
                if (!mFinished && !mCancelled)
                    cancelButton.Enabled = value;
            }
        }

        /// <summary>
        /// True once the user has clicked Cancel while cancelling was allowed.
        /// </summary>
        public bool Cancelled
        {
            get { return mCancelled; }
        }

        /// <summary>
        /// Seconds the window stays open after Finish; 0 or less closes it at once.
        /// </summary>
        public int AutoCloseDelay
        {
            get { return mAutoCloseDelay; }
            set { mAutoCloseDelay = value; }
        }

        /// <summary>
        /// Adds a row that counts maximum steps and shows its value and maximum. The weight is
        /// the task's share of the overall progress, relative to the other tasks' weights.
        /// </summary>
        public ProgressTask AddTask(string text, int steps, double weight)
        {
            return CreateTask(text, steps, weight, true);
        }

        /// <summary>
        /// Ends the work: the button turns into Close, and the window closes after
        /// AutoCloseDelay seconds.
        /// </summary>
        public void Finish()
        {
            if (mFinished || IsDisposed)
                return;
            mFinished = true;
            cancelButton.Text = "Close";
            cancelButton.Enabled = true;
            if (mAutoCloseDelay <= 0)
            {
                Close();
                return;
            }
            closeTimer.Interval = mAutoCloseDelay * 1000;
            closeTimer.Start();
            cancelButton.Refresh();
        }

        internal ProgressTask CreateTask(string text, int maximum, double weight, bool showCount)
        {
            var task = new ProgressTask(this, text, maximum, weight, showCount);
            taskPanel.SuspendLayout();
            // The panel holds six rows, as many as the database builds add; more rows scroll.
            task.AddTo(taskPanel, mTasks.Count * ProgressTask.RowHeight + taskPanel.AutoScrollPosition.Y,
                taskPanel.ClientSize.Width);
            taskPanel.ResumeLayout();
            mTasks.Add(task);
            taskPanel.ScrollControlIntoView(taskPanel.Controls[taskPanel.Controls.Count - 1]);
            TaskChanged();
            return task;
        }

        /// <summary>
        /// Recomputes the overall bar. Changed controls are painted at once, since the caller's
        /// loop keeps the UI thread.
        /// </summary>
        internal void TaskChanged()
        {
            double total = 0, done = 0;
            foreach (ProgressTask task in mTasks)
            {
                total += task.Weight;
                done += task.Weight * task.Fraction;
            }
            totalBar.Value = total > 0 ? (int)(done / total * totalBar.Maximum) : 0;
            totalBar.Update();
        }

        internal virtual void TaskFinished()
        {
        }

        internal bool AllTasksFinished
        {
            get { return mTasks.TrueForAll(task => task.Finished); }
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            if (mFinished)
            {
                Close();
            }
            else if (mCanBeCancelled)
            {
                mCancelled = true;
                cancelButton.Enabled = false;
                statusLabel.Text = "Cancelling...";
            }
        }

        private void OnCloseTimer(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private Label statusLabel;
        private Panel taskPanel;
        private Label totalLabel;
        private ProgressBar totalBar;
        private Button cancelButton;
        private Timer closeTimer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.statusLabel = new Label();
            this.taskPanel = new Panel();
            this.totalLabel = new Label();
            this.totalBar = new ProgressBar();
            this.cancelButton = new Button();
            this.closeTimer = new Timer(this.components);
            this.SuspendLayout();
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.statusLabel.Location = new Point(12, 9);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(376, 18);
            this.statusLabel.TabIndex = 0;
            this.statusLabel.Text = "Please wait...";
            // 
            // taskPanel
            // 
            this.taskPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.taskPanel.AutoScroll = true;
            this.taskPanel.Location = new Point(12, 33);
            this.taskPanel.Name = "taskPanel";
            this.taskPanel.Size = new Size(376, 240);
            this.taskPanel.TabIndex = 1;
            // 
            // totalLabel
            // 
            this.totalLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.totalLabel.AutoSize = true;
            this.totalLabel.Location = new Point(12, 281);
            this.totalLabel.Name = "totalLabel";
            this.totalLabel.Size = new Size(90, 13);
            this.totalLabel.TabIndex = 2;
            this.totalLabel.Text = "Overall progress:";
            // 
            // totalBar
            // 
            this.totalBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.totalBar.Location = new Point(12, 298);
            this.totalBar.Maximum = 1000;
            this.totalBar.Name = "totalBar";
            this.totalBar.Size = new Size(376, 20);
            this.totalBar.TabIndex = 3;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Enabled = false;
            this.cancelButton.Location = new Point(313, 328);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.OnCancelClicked);
            // 
            // closeTimer
            // 
            this.closeTimer.Tick += new EventHandler(this.OnCloseTimer);
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(400, 363);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.taskPanel);
            this.Controls.Add(this.totalLabel);
            this.Controls.Add(this.totalBar);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowInTaskbar = true;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Progress";
            // Set last: Mono loses the caption height from ClientSize when it comes earlier.
            this.ControlBox = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
