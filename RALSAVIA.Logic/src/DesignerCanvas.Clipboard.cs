/*
 * Copy, cut and paste of blocks, their wires and free texts through the editor's own clipboard.
 * The copied part is kept in its saved form; a paste builds new blocks (with new language items,
 * ids and connector ids) a little below and to the right of the copied place, as one undoable step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.Clipboard;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.UndoRedo;
using Model = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
using SCustomCanvasText = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface.CustomCanvasText;

namespace Ixrano.RALSAVIA.Logic
{
    public partial class DesignerCanvas
    {
        /// <summary>
        /// Each paste is offset by this distance times the clipboard's paste count, which is raised
        /// by one first. If the count was 0, the offset is 20; if it was 2, the offset is 60.
        /// Repeated pastes therefore step further down and to the right.
        /// </summary>
        private const double PasteOffset = 20;

        private List<UIItem> GetItemsToCopy()
        {
            // A block inside a selected group frame is copied with the frame even when it is not
            // selected itself. Distinct keeps a block that is both selected and grouped from being
            // copied twice.
            return SelectedItems.Concat(SelectedItemGroupBorders.SelectMany(b => b.GroupItems)).Distinct().ToList();
        }

        public void CopySelectedItemsToClipboard()
        {
            var items = GetItemsToCopy();
            if (items.Count == 0)
            {
                return;
            }

            var serializedItems = items.Select(SerializeItem).Where(i => i != null).ToList();
            // Only wires with both ends on copied blocks are kept. A wire to a block outside the
            // copy would have no connector to join again on paste.
            var connections = ConnectionManager.Connections
                .Where(c => c.Source != null && c.Target != null && items.Contains(c.Source.ParentUiItem) && items.Contains(c.Target.ParentUiItem))
                .Select(c => (ISConnection)new Model.Connection(SerializeConnector(c.Source, c.Source.ParentUiItem), SerializeConnector(c.Target, c.Target.ParentUiItem)))
                .ToList();
            // The texts are saved with an empty item id, so pasted texts are tied to no block.
            var texts = SelectedTexts
                .Select(t => (ISCustomCanvasText)new SCustomCanvasText(t.Text, t.Left, t.Top, string.Empty, t.ItemLeft, t.ItemTop))
                .ToList();

            // The content is stored as a whole unlocked diagram without a description. Paste can
            // then rebuild the wires with the same connector-id matching used when a saved scheme
            // is loaded.
            InternalClipboard.Instance.SetContent(new Model.LogicDiagram(SchemaName, SchemaNameAlias, SchemeNameChangeAllowed, false,
                string.Empty, serializedItems, connections, texts));
        }

        public void CutSelectedItemsToClipboard()
        {
            if (IsLocked)
            {
                TriggerIsLockedNotificationCenter();
                return;
            }

            // Copying must come first, because DeleteSelectedItems(false) clears the selection
            // that the copy reads.
            CopySelectedItemsToClipboard();
            DeleteSelectedItems(false);
        }

        public void PasteItemsFromClipboard()
        {
            if (!IsPastePossible() || Schema == null)
            {
                return;
            }

            var content = InternalClipboard.Instance.Content;
            double offset = PasteOffset * ++InternalClipboard.Instance.PasteCount;
            var factory = CreateUIItemFactory();
            var itemManager = Project.Instance.ItemManager;
            var pastedItems = new List<UIItem>();
            var connectors = new List<Connector>();

            // Every add below joins one undo block. StopHijacking is called only if this call
            // started the block, so a paste made inside an outer block stays part of that block.
            bool blockStarted = UndoRedoHandler.StartHijackingUndoHandlerToCreateBlock();
            foreach (var serializedItem in content.Items)
            {
                UIItem uiItem;
                if (serializedItem is ISFunctionObject serializedFunctionObject)
                {
                    // This returns null when no function block in the item manager has the saved
                    // identifier; such a block is skipped below.
                    uiItem = CreateFunctionObject(serializedFunctionObject, itemManager, new MergeInformation());
                }
                else
                {
                    uiItem = factory.CreateUIItem(serializedItem);
                    if (uiItem is UIConstant uiConstant)
                    {
                        // A constant gets a new schema constant from its saved value and unit;
                        // every other block gets a new language item from its toolbox template.
                        CreateAndAddConstant(uiConstant, serializedItem);
                    }
                    else if (uiItem != null)
                    {
                        IItemTemplateAdd(uiItem);
                    }
                }

                if (uiItem == null)
                {
                    continue;
                }

                Children.Add(uiItem);
                uiItem.SetPositionAndAdjustCanvas(new Point(uiItem.Left + offset, uiItem.Top + offset));
                uiItem.ToolBoxItem?.AddUsedInScheme(SchemaName, SchemaNameAlias);
                // The connectors are collected so that saved wire ends can be matched by connector
                // id. This must happen before the ids are renewed further down.
                connectors.AddRange(uiItem.InputConnectors);
                connectors.AddRange(uiItem.OutputConnectors);
                pastedItems.Add(uiItem);
                UndoRedoHandler.AddUndoableItem(new AddUIItem(uiItem, this));
            }

            // Only the wires that did not exist before this step get an undo entry.
            var wiresBefore = ConnectionManager.Connections.ToList();
            CreateAndAddConnections(content, connectors);
            foreach (var connection in ConnectionManager.Connections.Except(wiresBefore).ToList())
            {
                UndoRedoHandler.AddUndoableItem(new AddConnection(connection, this));
            }

            // The copies must not share ids with the originals, or a saved scheme could not be read back.
            foreach (var uiItem in pastedItems)
            {
                // The ids are renewed only after wiring, because CreateAndAddConnections matches
                // on the ids copied with the blocks.
                uiItem.UniqueID = IdGenerator.GenerateId().ToString();
            }

            foreach (var connector in connectors)
            {
                connector.Id = Guid.NewGuid().ToString();
            }

            // Missing text content counts as empty.
            foreach (var serializedText in content.CustomCanvasTexts ?? new List<ISCustomCanvasText>())
            {
                var text = new CustomCanvasText(serializedText.CustomText, serializedText.Left + offset, serializedText.Top + offset);
                Children.Add(text);
                UndoRedoHandler.AddUndoableItem(new AddCustomCanvasText(text, this));
            }

            if (blockStarted)
            {
                UndoRedoHandler.StopHijacking();
            }

            Project.Instance.HasUnsavedChanges = true;
            Project.Instance.ValidateProject();
            foreach (var uiItem in pastedItems)
            {
                // For each pasted block this refreshes its validation marks and every wire's
                // marks, then raises the change event.
                SchemaChanged(Operation.Add, uiItem);
            }

            // Pasted outputs can change the alias, which is built from the output names.
            GenerateSchemeNameAlias();
            AutoResizeCanvas();
        }
    }
}
