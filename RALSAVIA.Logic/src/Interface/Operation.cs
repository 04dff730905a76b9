/*
 * Enumerates the kinds of change that IUndoRedo.Do records for undo and redo.
 */
namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// Operations
  /// </summary>
  public enum Operation
  {
    Add,
    Remove,
    Update,
    Connect,
    Disconnect
  }
}
