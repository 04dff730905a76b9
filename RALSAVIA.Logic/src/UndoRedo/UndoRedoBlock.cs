/*
 * Treats a stack of recorded actions as one undoable step.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Logic.Interface;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// If we add several items at the same time this block will be added to the undoHandler as one item
    /// </summary>
    public class UndoRedoBlock : IUndoable
    {
        public UndoRedoBlock(Stack<IUndoable> undoRedoStack)
        {
            UndoRedoStack = undoRedoStack;
        }

        private Stack<IUndoable> UndoRedoStack { get; set; }

        public void Undo()
        {
            if (UndoRedoStack != null)
            {
                // ElementAt on a Stack counts from the top, so index 0 is the last action pushed.
                // Undo therefore reverses the steps newest first: actions A, B, C recorded in that
                // order are undone C, B, A.
                for (int i = 0; i < UndoRedoStack.Count; i++)
                {
                    UndoRedoStack.ElementAt(i).Undo();
                }
            }
        }

        public void Redo()
        {
            if (UndoRedoStack != null)
            {
                // Counting down from the last index replays the oldest action first, in the order
                // A, B, C.
                for (int i = UndoRedoStack.Count - 1; i > -1; i--)
                {
                    UndoRedoStack.ElementAt(i).Redo();
                }
            }
        }
    }
}
