namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// This is a simple inteface, that defines the undo and redo operations.
  /// </summary>
  public interface IUndoable
  {
    void Undo();
    void Redo();
  }
}
