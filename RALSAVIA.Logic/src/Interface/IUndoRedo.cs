using System.Windows;

namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// This interface provides a common implementation for the Undo/Redo feauture.
  /// </summary>
  public interface IUndoRedo
  {
    /// <summary>
    /// Stores an item on the Undo/Redo stacks.
    /// </summary>
    /// <param name="item">Item to store.</param>
    /// <param name="operation">Type of operation on the item.</param>
    void Do(object item, Operation operation);

    /// <summary>
    /// Perform an Redo operation.
    /// </summary>
    void Redo();

    /// <summary>
    /// Perform an Undo operation.
    /// </summary>
    void Undo();

    
    /// <summary>
    /// Undo and Redo stacks will be cleared and opertions are no longer possible.
    /// </summary>
    void ResetUndoRedoHistory();

  }
}
