/*
 * Records a rename of a ToolBoxItem's user-defined name. Undo restores the old name and Redo
 * applies the new one. After either, the alias of whichever canvas is current at that moment is
 * regenerated, and the project is flagged as having unsaved changes.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to make name change on an UIItem and we want to undo the action
    /// </summary>
    public class NameChange : IUndoable
    {
        #region Private Members

        /// <summary>
        /// The names are stored as given; null or identical values are not checked.
        /// </summary>
        private readonly string _from;

        private readonly string _to;

        private readonly ToolBoxItem _toolBoxItem;

        #endregion

        #region Constructor

        public NameChange(ToolBoxItem toolBoxItem, string from, string to)
        {
            _toolBoxItem = toolBoxItem;
            _from = from;
            _to = to;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            _toolBoxItem.UserDefinedName = _from;

            // If the changed item was visible in any active collection,
            // the alias in the collection should also be updated.
            Project.Instance.CurrentCanvas.GenerateSchemeNameAlias();

            // Set on both undo and redo, since either one changes the name that will be saved.
            Project.Instance.HasUnsavedChanges = true;
        }

        public void Redo()
        {
            _toolBoxItem.UserDefinedName = _to;

            // If the changed item was visible in any active collection,
            // the alias in the collection should also be updated.
            Project.Instance.CurrentCanvas.GenerateSchemeNameAlias();

            Project.Instance.HasUnsavedChanges = true;
        }

        #endregion
    }
}
