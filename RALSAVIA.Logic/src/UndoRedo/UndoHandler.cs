/*
 * Keeps the undo and redo history as two stacks of IUndoable actions. Undo pops from the undo
 * stack, runs the action and pushes it onto the redo stack; Redo does the reverse, and recording a
 * new action empties the redo stack. Between StartHijackingUndoHandlerToCreateBlock and
 * StopHijacking, recorded actions go to a separate stack instead. When recording stops, that whole
 * stack is pushed as one UndoRedoBlock, so the group is undone and redone as a single step.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Logic.Interface;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// The undoHandler is handling all actions by adding the actions to Stacks. Addition is also 
    /// done by the hijacking mode, where all additions are done in a separate stack afterwhich 
    /// these are put in a stack as an UndoRedoBlock, which allows all items within the block to be 
    /// handled as one item when doing Undo or Redo.
    /// </summary>
    public class UndoHandler
    {
        #region Private and protected Members

        private readonly Stack<IUndoable> _redoStack;

        private readonly Stack<IUndoable> _undoStack;
        /// <summary>
        /// True between a successful start and StopHijacking; while it is set, Undo and Redo do
        /// nothing and new actions are diverted into the block stack.
        /// </summary>
        private bool _isHijacking;

        #endregion

        #region Constructors

        public UndoHandler()
        {
            _undoStack = new Stack<IUndoable>();
            _redoStack = new Stack<IUndoable>();
            HiJackUndoHandlerToCreateBlockStack = new Stack<IUndoable>();
        }

        #endregion

        /// <summary>
        /// Starts the hijack mode which is used for recording undo actions to be
        /// grouped into an undoable block (undoblock) This mode is used to avoid code duplications.
        /// </summary>
        /// <returns></returns>
        public bool StartHijackingUndoHandlerToCreateBlock()
        {
            // Returns false and keeps the current block stack when a block is already being
            // recorded, so blocks do not nest.
            if (_isHijacking)
            {
                return false;
            }

            // Each block gets a new stack, because the previous one is held by the UndoRedoBlock
            // built from it.
            HiJackUndoHandlerToCreateBlockStack = new Stack<IUndoable>();
            _isHijacking = true;
            return true;
        }

        /// <summary>
        /// Stops the hijack mode.
        /// </summary>
        public void StopHijacking()
        {
            _isHijacking = false;
            // The block goes through AddUndoableItem after the flag is cleared, so it lands on the
            // undo stack and clears the redo stack; it is pushed even when no action was recorded.
            AddUndoableItem(new UndoRedoBlock(HiJackUndoHandlerToCreateBlockStack));
        }

        private Stack<IUndoable> HiJackUndoHandlerToCreateBlockStack { get; set; }

        /// <summary>
        /// Clears both undo and redo stack.
        /// </summary>
        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }

        /// <summary>
        /// Returns true if there are items to Undo
        /// </summary>
        /// <returns></returns>
        public bool CanUndo()
        {
            return _undoStack.Count != 0;
        }

        /// <summary>
        /// Returns true if there are Redoable items
        /// </summary>
        /// <returns></returns>
        public bool CanRedo()
        {
            return _redoStack.Count != 0;
        }

        /// <summary>
        /// Calls undo() from the last item in the undo stack
        /// </summary>
        public void Undo()
        {
            // first check if we are in the hijack mode
            if (_isHijacking)
            {
                return;
            }

            if (_undoStack.Count == 0)
            {
                return;
            }

            IUndoable undoableItem = _undoStack.Pop();
            undoableItem.Undo();
            _redoStack.Push(undoableItem);
        }

        /// <summary>
        /// Calls redo() for the last Undoable item.
        /// </summary>
        public void Redo()
        {
            // first check if we are in the hijack mode
            if (_isHijacking)
            {
                return;
            }

            if (_redoStack.Count == 0)
            {
                return;
            }

            IUndoable undoableItem = _redoStack.Pop();
            undoableItem.Redo();
            _undoStack.Push(undoableItem);
        }

        /// <summary>
        /// Add an undoableItem to the UndoHandler.
        /// </summary>
        /// <param name="undoableItem"></param>
        public void AddUndoableItem(IUndoable undoableItem)
        {
            // The redo stack is cleared even for actions diverted into a block, since any new edit
            // makes the redo history stale.
            _redoStack.Clear();
            if (_isHijacking)
            {
                // Add it to the tempStack
                HiJackUndoHandlerToCreateBlockStack.Push(undoableItem);
                return;
            }

            // Add to the Undo stack
            _undoStack.Push(undoableItem);
        }
    }
}
