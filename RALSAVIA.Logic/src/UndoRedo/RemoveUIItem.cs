/*
 * Records the removal of one diagram item. Redo removes its language node from the canvas Schema.
 * On success it removes the element from the canvas and the selection, drops its scheme usage, and
 * for a function object clears the usage held by the object's own canvas. Undo builds a fresh node
 * by kind, validates the project, and re-adds the element and its usage. For an output whose input
 * connector count changed during re-binding, with none of those inputs connected, Undo also
 * converts the output pin to the matching type.
 */
using System;
using System.Linq;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to remove an UIItem and to undo the action
    /// </summary>
    internal class RemoveUIItem : IUndoable
    {
        #region Private Members

        private readonly DesignerCanvas _designerCanvas;
        private readonly Project _project;
        private readonly UIItem _uiItem;

        #endregion

        #region Constructor

        public RemoveUIItem(UIItem uiItem, DesignerCanvas designerCanvas, Project project)
        {
            _uiItem = uiItem;
            _designerCanvas = designerCanvas;
            _project = project;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // When undo we actualy create a new item and add it to the canvas
            Obvavia.Graph.IItem langmanItem = _uiItem.GetItem();
            Obvavia.Graph.IItem newLangManItem;

            // Function objects are recreated from their Identifier as Ixrano-defined or
            // user-defined according to the UI class. Constants are recreated from their stored
            // state plus unit. Anything else is copied from the node GetItem returns.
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
            // Validation runs even when no node could be created.
            _project.ValidateProject();

            // Nothing is restored when creation failed or the element is already a child, so a
            // repeated Undo does not add it twice.
            if (newLangManItem != null && !_designerCanvas.Children.Contains(_uiItem))
            {
                // The count is read before the new node is bound, so it can be compared with the
                // count after SaveUniqueLanguageManagerItem.
                int countOfConnectorsBeforeTransform = _uiItem.InputConnectors.Count;

                // Add it back to the canvas
                _designerCanvas.Children.Add(_uiItem);
                _uiItem.SaveUniqueLanguageManagerItem(newLangManItem);
                _designerCanvas.SchemaChanged(Interface.Operation.Add, _uiItem);

                //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                _designerCanvas.GenerateSchemeNameAlias();
                _uiItem.ToolBoxItem.AddUsedInScheme(_designerCanvas.SchemaName, _designerCanvas.SchemaNameAlias);

                // The pin is converted only for a UIOutput whose input count changed and none of
                // whose inputs is connected.
                if (_uiItem is UIOutput uiOutput && _uiItem.InputConnectors.Count != countOfConnectorsBeforeTransform)
                {
                    if (!_uiItem.InputConnectors.Any(x => x.IsConnected))
                    {
                        if (_uiItem.LanguageItem is Obvavia.LanguageModel.Outputs.IOutputPin outputPin)
                        {
                            // Example: 2 inputs before and a different count afterwards gives
                            // TransformToAnaloguePwmOutputPin; any other earlier count, such as 3,
                            // gives TransformToGenericOutputPin. Both paths then call
                            // RefreshSignalType so the output shows the pin's new signal type.
                            if (countOfConnectorsBeforeTransform == 2)
                            {
                                outputPin.TransformToAnaloguePwmOutputPin();
                                uiOutput.RefreshSignalType();
                            }
                            else // There was three connectors before the TransformToAnaloguePwmOutputPin above
                            {
                                outputPin.TransformToGenericOutputPin();
                                uiOutput.RefreshSignalType();
                            }
                        }
                    }
                }

                //Update the _usedInScheme in the FunctionObject
                (_uiItem as UIFunctionObject)?.DesignerCanvas.AddUsedInSchemeToItems();
            }
        }

        public void Redo()
        {
            Obvavia.Graph.IItem langmanItem = _uiItem.LanguageItem;
            // If the Schema refuses the removal, the element, the selection and the usage lists
            // are left as they are.
            if (_designerCanvas.Schema.RemoveItem(langmanItem))
            {
                // remove from canvas
                if (_designerCanvas.Children.Contains(_uiItem))
                {
                    _designerCanvas.Children.Remove(_uiItem);
                    _designerCanvas.SchemaChanged(Interface.Operation.Remove, _uiItem);
                    _uiItem.Destroy();
                    if (_designerCanvas.SelectedItems.Contains(_uiItem))
                    {
                        _designerCanvas.SelectedItems.Remove(_uiItem);
                    }
                }
                //Update the UsedInScheme and UsedInSchemeAlias in the ToolBoxItem
                _designerCanvas.GenerateSchemeNameAlias();
                _uiItem.ToolBoxItem.RemoveUsedInScheme(_designerCanvas.SchemaName);

                if (_uiItem is UIFunctionObject)
                {
                    (_uiItem as UIFunctionObject).DesignerCanvas.RemoveUsedInSchemeFromItems();
                }
            }
        }

        #endregion
    }
}
