/*
 * Undoable action that uses reflection to exchange the values of two named properties on one
 * object. Both property lookups happen once, at construction.
 */
using Zenvodor.Utilities.Undo;
namespace AOCrafter.Admin
{
  public class SwapItemsAction : AbstractAction
  {
    private object mParent;
    private System.Reflection.PropertyInfo mSource, mTarget;

    public SwapItemsAction( object parent, 
      string source, string target)
      : base() {
      mParent = parent;
      // GetProperty returns null for an unknown name, so a bad name surfaces only when DoCore
      // runs.
      mSource = mParent.GetType().GetProperty( source );
      mTarget = mParent.GetType().GetProperty( target );
    }

    protected override void DoCore() {
      // Both values are read before either is written, so neither is lost.
      object x = mSource.GetValue( mParent, null );
      object y = mTarget.GetValue( mParent, null );
      mSource.SetValue( mParent, y, null );
      mTarget.SetValue( mParent, x, null );
    }

    /// <summary>
    /// A swap is its own inverse: A=1, B=2 becomes 2, 1, and a second swap gives 1, 2.
    /// </summary>
    protected override void UndoCore() {
      this.DoCore();
    }

    public override bool TryToMerge( IAction nextAction ) {
      return false;
    }

    public override string ToString() {
      return string.Format( "Swap {0} and {1} in {2}",
        mSource.Name, mTarget.Name, mParent );
    }
  }
}
