/*
 * Records the removal of a group border together with the items it groups. Redo removes the border
 * from the canvas. Then, for each item in GroupItems, it removes the item's language node from the
 * Schema and, on success, the UI element, its selection and its scheme usage. Undo reverses this
 * only when the border is missing: it re-adds the border, then recreates a language node for each
 * item from GetItem and re-adds the element. Both directions walk the same GroupItems list.
 */
using System.Linq;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to remove an itemGroupBorder and to undo the action.
    /// </summary>
    internal class RemoveItemGroupBorder : IUndoable
    {
        #region Private Members

        private readonly DesignerCanvas _designerCanvas;
        private readonly Project _project;
        private readonly ItemGroupBorder _itemGroupBorder;

        #endregion

        #region Constructor

        public RemoveItemGroupBorder(ItemGroupBorder itemGroupBorder, DesignerCanvas designerCanvas, Project project)
        {
            _itemGroupBorder = itemGroupBorder;
            _designerCanvas = designerCanvas;
            _project = project;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // If the border is still on the canvas, none of the group items are recreated either.
            if (!_designerCanvas.Children.Contains(_itemGroupBorder))
            {
                _designerCanvas.Children.Add(_itemGroupBorder);

                foreach (var uiItem in _itemGroupBorder.GroupItems)
                {
                    Obvavia.Graph.IItem langmanItem = uiItem.GetItem();
                    Obvavia.Graph.IItem newLangManItem;

                    // Every group item is recreated through CreateAndAddItem, whatever its kind,
                    // and the project is validated after each one.
                    newLangManItem = _designerCanvas.Schema.CreateAndAddItem(langmanItem);
                    _project.ValidateProject();

                    // Items whose node could not be created, or that are already on the canvas,
                    // are skipped.
                    if (newLangManItem != null && !_designerCanvas.Children.Contains(uiItem))
                    {
                        _designerCanvas.Children.Add(uiItem);
                        uiItem.SaveUniqueLanguageManagerItem(newLangManItem);
                        
                        _designerCanvas.SchemaChanged(Interface.Operation.Add, uiItem);

                        //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                        _designerCanvas.GenerateSchemeNameAlias();
                        uiItem.ToolBoxItem.AddUsedInScheme(_designerCanvas.SchemaName, _designerCanvas.SchemaNameAlias);
                    }
                }
            }
        }

        public void Redo()
        {
            if (_designerCanvas.Children.Contains(_itemGroupBorder))
            {
                _designerCanvas.Children.Remove(_itemGroupBorder);

                foreach (var uiItem in _itemGroupBorder.GroupItems)
                {
                    Obvavia.Graph.IItem langmanItem = uiItem.LanguageItem;

                    // Items whose node the Schema does not remove keep their element and their
                    // scheme usage.
                    if (_designerCanvas.Schema.RemoveItem(langmanItem))
                    {
                        if (_designerCanvas.Children.Contains(uiItem))
                        {
                            _designerCanvas.Children.Remove(uiItem);

                            _designerCanvas.SchemaChanged(Interface.Operation.Remove, uiItem);
                            uiItem.Destroy();

                            if (_designerCanvas.SelectedItems.Contains(uiItem))
                            {
                                _designerCanvas.SelectedItems.Remove(uiItem);
                            }
                        }
                        //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                        _designerCanvas.GenerateSchemeNameAlias();
                        uiItem.ToolBoxItem.RemoveUsedInScheme(_designerCanvas.SchemaName);
                    }
                }
            }

            // Removal from the selection runs even when the border was not on the canvas.
            if (_designerCanvas.SelectedItemGroupBorders.Contains(_itemGroupBorder))
            {
                _designerCanvas.SelectedItemGroupBorders.Remove(_itemGroupBorder);
            }
        }

        #endregion
    }
}
