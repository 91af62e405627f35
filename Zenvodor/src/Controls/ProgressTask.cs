using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenvodor.Controls
{
    /// <summary>
    /// One row of a progress window: a text, a bar of Value out of Maximum and, when the task
    /// was added with showCount, the numbers themselves. Its Weight is its share of the overall
    /// progress.
    /// </summary>
    public class ProgressTask
    {
        internal const int RowHeight = 40;

        private readonly ProgressForm mForm;
        private readonly bool mShowCount;
        private readonly double mWeight;
        private string mText;
        private int mValue;
        private int mMaximum;
        private bool mFinished;

        private readonly Label textLabel = new Label();
        private readonly Label countLabel = new Label();
        private readonly ProgressBar progressBar = new ProgressBar();

        internal ProgressTask(ProgressForm form, string text, int maximum, double weight, bool showCount)
        {
            mForm = form;
            mText = text;
            mMaximum = maximum;
            mWeight = weight;
            mShowCount = showCount;

            textLabel.AutoEllipsis = true;
            countLabel.TextAlign = ContentAlignment.TopRight;
            countLabel.Visible = showCount;
            UpdateRow();
        }

        public string Text
        {
            get { return mText; }
            set { mText = value; Changed(); }
        }

        public int Value
        {
            get { return mValue; }
            set { mValue = value; Changed(); }
        }

        public int Maximum
        {
            get { return mMaximum; }
            set { mMaximum = value; Changed(); }
        }

        internal double Weight
        {
            get { return mWeight; }
        }

        internal bool Finished
        {
            get { return mFinished; }
        }

        /// <summary>
        /// The share of the task that is done, 0 to 1. A finished task counts as whole.
        /// </summary>
        internal double Fraction
        {
            get
            {
                if (mFinished)
                    return 1.0;
                if (mMaximum <= 0)
                    return 0.0;
                return Math.Max(0.0, Math.Min(1.0, (double)mValue / mMaximum));
            }
        }

        /// <summary>
        /// Fills the bar, even when fewer steps were counted than Maximum.
        /// </summary>
        public void Finish()
        {
            if (mValue < mMaximum)
                mValue = mMaximum;
            mFinished = true;
            Changed();
            mForm.TaskFinished();
        }

        /// <summary>
        /// Places the row's controls in the given panel, top edge at y.
        /// </summary>
        internal void AddTo(Control panel, int y, int width)
        {
            textLabel.SetBounds(0, y, mShowCount ? width - 100 : width, 16);
            countLabel.SetBounds(width - 100, y, 100, 16);
            progressBar.SetBounds(0, y + 17, width, 16);
            panel.Controls.Add(textLabel);
            panel.Controls.Add(countLabel);
            panel.Controls.Add(progressBar);
        }

        private void UpdateRow()
        {
            textLabel.Text = mText;
            countLabel.Text = string.Format("{0} / {1}", mValue, mMaximum);
            progressBar.Value = (int)(Fraction * progressBar.Maximum);
        }

        private void Changed()
        {
            if (mForm.IsDisposed)
                return;
            UpdateRow();
            textLabel.Update();
            countLabel.Update();
            progressBar.Update();
            mForm.TaskChanged();
        }
    }
}
