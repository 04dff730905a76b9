/*
 * Undoable record of a connector added to an operator block, kept in step between the operator in
 * the language model and the block's UI connector lists.
 */
using Obvavia.LanguageModel;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// Keeps track of the adding a new connector and supports
    /// undo/redo of the command.
    /// </summary>
    public class AddConnector : IUndoable
    {
        private readonly Connector _connector;
        private readonly UIOperator _uiOperator;

        public AddConnector(UIOperator uiOperator, Connector connector)
        {
            _uiOperator = uiOperator;
            _connector = connector;
        }

        /// <summary>
        /// Undo an add of a connector.
        /// </summary>
        public void Undo()
        {
            // Without a language item, nothing is undone.
            if (_uiOperator.LanguageItem != null)
            {
                var theOperator = _uiOperator.LanguageItem;

                // The UI list changes only when the model reports that the connector was removed,
                // so the two stay consistent.
                switch (_connector.Direction)
                {
                    case IoDirection.Out:
                        if (theOperator.RemoveOutputConnector(_connector.InterfaceConnector))
                        {
                            _uiOperator.OutputConnectors.Remove(_connector);
                        }
                        break;
                    case IoDirection.In:
                        if (theOperator.RemoveInputConnector(_connector.InterfaceConnector))
                        {
                            _uiOperator.InputConnectors.Remove(_connector);
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Redo an add of a connector.
        /// </summary>
        public void Redo()
        {
            // Without a language item, nothing is redone.
            if (_uiOperator.LanguageItem != null)
            {
                var theOperator = _uiOperator.LanguageItem;

                // Redo asks the operator for a new model connector and binds the same UI Connector
                // to it, so after each redo the interface connector is a different object than
                // before. Any direction other than In or Out is ignored.
                switch (_connector.Direction)
                {
                    case IoDirection.Out:
                        Obvavia.Graph.IConnector outConnector = theOperator.AddOutputConnector();
                        _connector.InterfaceConnector = outConnector;
                        _uiOperator.OutputConnectors.Add(_connector);
                        break;
                    case IoDirection.In:
                        Obvavia.Graph.IConnector inConnector = theOperator.AddInputConnector();
                        _connector.InterfaceConnector = inConnector;
                        _uiOperator.InputConnectors.Add(_connector);
                        break;
                }
            }
        }
    }
}
