using System.Collections.Generic;

namespace Zenvodor.Utilities.Undo
{
    /// <summary>
    /// Runs actions and keeps them for undo and redo.
    /// </summary>
    public class ActionManager
    {
        private Stack<IAction> mUndo = new Stack<IAction>();
        private Stack<IAction> mRedo = new Stack<IAction>();

        public bool CanUndo
        {
            get { return mUndo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return mRedo.Count > 0; }
        }

        /// <summary>
        /// Executes the action and puts it on the undo stack, merged into the last action when
        /// that one accepts it. A new action ends whatever could be redone.
        /// </summary>
        public void RecordAction(IAction action)
        {
            action.Execute();
            if (mUndo.Count == 0 || !mUndo.Peek().TryToMerge(action))
                mUndo.Push(action);
            mRedo.Clear();
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            IAction action = mUndo.Pop();
            action.UnExecute();
            mRedo.Push(action);
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            IAction action = mRedo.Pop();
            action.Execute();
            mUndo.Push(action);
        }
    }
}
