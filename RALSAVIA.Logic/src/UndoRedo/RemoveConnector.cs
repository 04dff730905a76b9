/*
 * Records the removal of an input or output connector from a UIOperator while keeping the
 * operator's language item in step. Redo removes the connector's interface connector from the
 * language item, and drops the UI connector from the matching list only if that succeeds. Undo
 * asks the language item for a brand-new connector of the same direction and binds it to the same
 * UI connector, so a later Redo removes that new one.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to remove a connector and then undo the action, we also have to recall
    /// the corresponding action in the language manager.
    /// </summary>
    public class RemoveConnector : IUndoable
    {
        #region Private Members

        private readonly Connector _connector;

        private readonly UIOperator _uiOperator;

        #endregion

        #region Constructor

        public RemoveConnector(UIOperator uiOperator, Connector connector)
        {
            _uiOperator = uiOperator;
            _connector = connector;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // With no language item, both Undo and Redo do nothing at all.
            if (_uiOperator.LanguageItem != null)
            {
                Obvavia.LanguageModel.IOperator location = _uiOperator.LanguageItem;

                Obvavia.Graph.IConnector langmanConnector;

                // Direction values other than Output and Input fall through the switch without any
                // change.
                switch (_connector.Direction)
                {
                    case IoDirection.Out:
                        langmanConnector = location.AddOutputConnector();
                        _connector.InterfaceConnector = langmanConnector;
                        _uiOperator.OutputConnectors.Add(_connector);
                        break;

                    case IoDirection.In:
                        langmanConnector = location.AddInputConnector();
                        _connector.InterfaceConnector = langmanConnector;
                        _uiOperator.InputConnectors.Add(_connector);
                        break;
                }
            }
        }

        public void Redo()
        {
            if (_uiOperator.LanguageItem != null)
            {
                Obvavia.LanguageModel.IOperator location = _uiOperator.LanguageItem;

                if (_connector.Direction == IoDirection.Out)
                {
                    // A failed removal in the language item leaves OutputConnectors untouched; the
                    // input branch below follows the same rule.
                    if (location.RemoveOutputConnector(_connector.InterfaceConnector))
                    {
                        _uiOperator.OutputConnectors.Remove(_connector);
                    }
                }
                else if (_connector.Direction == IoDirection.In)
                {
                    if (location.RemoveInputConnector(_connector.InterfaceConnector))
                    {
                        _uiOperator.InputConnectors.Remove(_connector);
                    }
                }
            }
        }

        #endregion
    }
}
