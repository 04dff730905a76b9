/*
 * Records the addition of one diagram item so it can be reversed and replayed. Undo removes the
 * item's language-model node from the canvas Schema. Only when that removal succeeds does it take
 * the UI element off the canvas, out of the selection and out of its tool-box item's scheme usage.
 * Redo builds a fresh language-model node from the item, binds it to the same UI element and
 * registers it again, so after each redo the element points at a newly created node.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we add an item and when we want to undo this action
    /// </summary>
    internal class AddUIItem : IUndoable
    {
        #region Private Members

        private readonly DesignerCanvas _designerCanvas;

        private readonly UIItem _uiItem;

        #endregion

        #region Constructor

        public AddUIItem(UIItem uiItem, DesignerCanvas designerCanvas)
        {
            _uiItem = uiItem;
            _designerCanvas = designerCanvas;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // Undo works on the node the element currently holds, which after a Redo is the one
            // created there.
            Obvavia.Graph.IItem langmanItem = _uiItem.LanguageItem;

            // If language manager has removed the item, and if it also exist on the canvas, we shall remove it
            if (_designerCanvas.Schema.RemoveItem(langmanItem))
            {
                // remove from canvas
                if (_designerCanvas.Children.Contains(_uiItem))
                {
                    _designerCanvas.Children.Remove(_uiItem);
                    
                    // remove from selected collections
                    if (_designerCanvas.SelectedItems.Contains(_uiItem))
                    {
                        _designerCanvas.SelectedItems.Remove(_uiItem);
                    }

                    _designerCanvas.ToolBoxItemStatusManager.UpdateStatus(_uiItem.ToolBoxItem);
                }

                // The Remove notification and Destroy run whenever the schema removal succeeded,
                // even if the element was not among the canvas children.
                _designerCanvas.SchemaChanged(Interface.Operation.Remove, _uiItem);
                _uiItem.Destroy();

                //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                _designerCanvas.GenerateSchemeNameAlias();
                _uiItem.ToolBoxItem.RemoveUsedInScheme(_designerCanvas.SchemaName);

                // A function object also has its own DesignerCanvas, and the items on it have
                // their scheme usage cleared as well.
                if (_uiItem is UIFunctionObject uio)
                {
                    uio.DesignerCanvas.RemoveUsedInSchemeFromItems();
                }
            }
        }

        public void Redo()
        {
            Obvavia.Graph.IItem newLangManItem;

            // When redo we actualy create a new item and add it to the canvas
            Obvavia.Graph.IItem langmanItem = _uiItem.GetItem();

            // The new node is chosen by kind. Function objects are recreated from their
            // Identifier, as Ixrano-defined or user-defined depending on the UI class. Constants
            // are recreated from their stored state, with the unit reapplied to the output.
            // Anything else is copied from the node returned by GetItem.
            if ((langmanItem is Obvavia.LanguageModel.IFunctionObject) && (_uiItem is UIFunctionObject uifo))
            {
                if (_uiItem is UIFunctionObjectIxranoDefined)
                {
                    newLangManItem = _designerCanvas.Schema.CreateAndAddFunctionObject(Obvavia.LanguageModel.FunctionObjectType.IxranoDefined, uifo.Identifier);
                }
                else
                {
                    newLangManItem = _designerCanvas.Schema.CreateAndAddFunctionObject(Obvavia.LanguageModel.FunctionObjectType.UserDefined, uifo.Identifier);
                }
            }
            else if (_uiItem is UIConstant uiConstant)
            {
                Obvavia.LanguageModel.Operators.IConstant constant = _designerCanvas.Schema.CreateAndAddConstant(uiConstant.InternalState.State);
                constant.SetUnitForOutputConnector(uiConstant.InternalState.Unit);
                newLangManItem = constant;
            }
            else
            {
                newLangManItem = _designerCanvas.Schema.CreateAndAddItem(langmanItem);
            }

            // A null result leaves the element, the canvas and the usage lists untouched.
            if (newLangManItem != null)
            {
                _uiItem.LanguageItem = newLangManItem;

                // Add it back to the canvas
                if (!_designerCanvas.Children.Contains(_uiItem))
                {
                    _designerCanvas.Children.Add(_uiItem);
                    // The node is saved only when the element was re-added here; if it was already
                    // a child, only LanguageItem points at the new node.
                    _uiItem.SaveUniqueLanguageManagerItem(newLangManItem);
                }
                _designerCanvas.SchemaChanged(Interface.Operation.Add, _uiItem);

                //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                _designerCanvas.GenerateSchemeNameAlias();
                // Runs after GenerateSchemeNameAlias, so the SchemaNameAlias passed in is read
                // after the regeneration.
                _uiItem.ToolBoxItem.AddUsedInScheme(_designerCanvas.SchemaName, _designerCanvas.SchemaNameAlias);

                (_uiItem as UIFunctionObject)?.DesignerCanvas.AddUsedInSchemeToItems();
            }
        }

        #endregion
    }
}
