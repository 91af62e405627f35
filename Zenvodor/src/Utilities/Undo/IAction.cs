namespace Zenvodor.Utilities.Undo
{
    /// <summary>
    /// A change that can be done and undone.
    /// </summary>
    public interface IAction
    {
        void Execute();
        void UnExecute();

        /// <summary>
        /// Folds followingAction into this one when possible, so one undo takes back both.
        /// </summary>
        bool TryToMerge(IAction followingAction);
    }
}
