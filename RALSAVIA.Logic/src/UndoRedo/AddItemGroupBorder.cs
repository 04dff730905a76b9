/*
 * Undoable record of a group border placed together with its blocks. Undo takes the border and
 * each block off the canvas and out of the schema. Redo rebuilds each block's language item and
 * puts everything back, keeping the toolbox usage records in step.
 */
using Obvavia.Graph;
using Ixrano.RALSAVIA.Logic.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// Keeps track of the adding a item group border and supports
    /// undo/redo of the command.
    /// </summary>
    public class AddItemGroupBorder : IUndoable
    {
        private readonly DesignerCanvas _designerCanvas;
        private readonly ItemGroupBorder _itemGroupBorder;

        public AddItemGroupBorder(ItemGroupBorder itemGroupBorder, DesignerCanvas designerCanvas)
        {
            _itemGroupBorder = itemGroupBorder;
            _designerCanvas = designerCanvas;
        }

        public void Undo()
        {
            // Blocks are removed only when the border was on the canvas; the border's selection is
            // cleared either way.
            if (_designerCanvas.Children.Contains((_itemGroupBorder)))
            {
                _designerCanvas.Children.Remove(_itemGroupBorder);
                foreach (var item in _itemGroupBorder.GroupItems)
                {
                    // A block is taken down only if the schema removed its language item;
                    // otherwise it stays.
                    if (_designerCanvas.Schema.RemoveItem(item.LanguageItem))
                    {
                        if (_designerCanvas.Children.Contains(item))
                        {
                            _designerCanvas.Children.Remove(item);
                            if (_designerCanvas.SelectedItems.Contains(item))
                            {
                                _designerCanvas.SelectedItems.Remove(item);
                            }
                            // Toolbox status is refreshed after the block has left the canvas.
                            _designerCanvas.ToolBoxItemStatusManager.UpdateStatus(item.ToolBoxItem);
                        }
                        // Listeners are notified before Destroy runs, and the alias is regenerated
                        // before the usage record for this schema name is removed.
                        _designerCanvas.SchemaChanged(Operation.Remove, item);
                        item.Destroy();
                        _designerCanvas.GenerateSchemeNameAlias();
                        item.ToolBoxItem.RemoveUsedInScheme(_designerCanvas.SchemaName);

                    }
                }
            }
            if (_designerCanvas.SelectedItemGroupBorders.Contains(_itemGroupBorder))
            {
                _designerCanvas.SelectedItemGroupBorders.Remove(_itemGroupBorder);
            }
        }

        public void Redo()
        {
            if (!_designerCanvas.Children.Contains(_itemGroupBorder))
            {
                _designerCanvas.Children.Add(_itemGroupBorder);
                foreach (var item in _itemGroupBorder.GroupItems)
                {
                    // A new language item is created from the block's stored item, and the block
                    // is bound to it; blocks the schema refuses are skipped.
                    var item1 = item.GetItem();
                    IItem newItem = _designerCanvas.Schema.CreateAndAddItem(item1);
                    if (newItem != null)
                    {
                        item.LanguageItem = newItem;
                        if (!_designerCanvas.Children.Contains(item))
                        {
                            _designerCanvas.Children.Add(item);
                            item.SaveUniqueLanguageManagerItem(newItem);
                        }
                        _designerCanvas.SchemaChanged(Operation.Add, item);
                        // The alias is regenerated before it is passed to AddUsedInScheme, so the
                        // usage record gets the current alias.
                        _designerCanvas.GenerateSchemeNameAlias();
                        item.ToolBoxItem.AddUsedInScheme(_designerCanvas.SchemaName, _designerCanvas.SchemaNameAlias);
                    }
                }
            }

        }

    }
}
