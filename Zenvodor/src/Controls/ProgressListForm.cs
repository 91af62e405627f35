namespace Zenvodor.Controls
{
    /// <summary>
    /// A <see cref="ProgressForm"/> that finishes by itself once every task is done, unless
    /// ManualFinish is set; then it waits for Finish, so tasks may still be added.
    /// </summary>
    public class ProgressListForm : ProgressForm
    {
        private bool mManualFinish;

        public bool ManualFinish
        {
            get { return mManualFinish; }
            set { mManualFinish = value; }
        }

        /// <summary>
        /// Adds a row; showCount says whether the row shows its value and maximum.
        /// </summary>
        public ProgressTask AddTask(string text, int maximum, double weight, bool showCount)
        {
            return CreateTask(text, maximum, weight, showCount);
        }

        internal override void TaskFinished()
        {
            if (!mManualFinish && AllTasksFinished)
                Finish();
        }
    }
}
