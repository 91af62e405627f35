namespace Zenvodor.Utilities.Undo
{
    /// <summary>
    /// Subclasses supply DoCore and UndoCore; Execute and UnExecute only forward to them, with no
    /// checks of their own.
    /// </summary>
    public abstract class AbstractAction : IAction
    {
        protected AbstractAction()
        {
        }

        public void Execute()
        {
            DoCore();
        }

        public void UnExecute()
        {
            UndoCore();
        }

        protected abstract void DoCore();
        protected abstract void UndoCore();

        /// <summary>
        /// By default an action merges with nothing.
        /// </summary>
        public virtual bool TryToMerge(IAction followingAction)
        {
            return false;
        }
    }
}
