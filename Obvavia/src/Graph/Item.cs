using System.Collections.Generic;
using System.Linq;
using Ixrano.Units;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;

namespace Obvavia.Graph
{
    /// <summary>
    /// An item of a schema with its input and output connectors. Items are built as templates (with no
    /// parent) and added to a schema as replicas (<see cref="Schema.CreateAndAddItem"/>).
    /// </summary>
    internal abstract class Item : GraphBase<ISchema>, IItem
    {
        private readonly List<Connector> _inputConnectors = new List<Connector>();
        private readonly List<Connector> _outputConnectors = new List<Connector>();

        public Connector[] InputConnectors => _inputConnectors.ToArray();

        public Connector[] OutputConnectors => _outputConnectors.ToArray();

        IConnector[] IItem.InputConnectors => InputConnectors.Cast<IConnector>().ToArray();

        IConnector[] IItem.OutputConnectors => OutputConnectors.Cast<IConnector>().ToArray();

        protected Item() : base(null)
        {
        }

        /// <summary>
        /// Creates a replica of an item in a schema, with connectors like those of the template.
        /// </summary>
        protected Item(Schema parentSchema, Item itemToReplicate) : base(parentSchema)
        {
            foreach (var connector in itemToReplicate._inputConnectors.Where(c => c.OppositeConnector == null))
            {
                AddConnector(connector.Direction, connector.PossibleSignalType, connector.ConnectorUsage, connector.Unit).SignalType = connector.SignalType;
            }

            foreach (var connector in itemToReplicate._outputConnectors.Where(c => c.OppositeConnector == null))
            {
                AddConnector(connector.Direction, connector.PossibleSignalType, connector.ConnectorUsage, connector.Unit).SignalType = connector.SignalType;
            }
        }

        /// <summary>
        /// Creates a replica of this item in the given schema.
        /// </summary>
        public abstract Item ReplicateForSchema(LanguageModel.Schema parentSchema);

        protected Connector AddInputConnectorInternal(PossibleSignalType possibleSignalType, ConnectorUsage connectorUsage, Unit unit = null)
        {
            return AddConnector(ConnectorDirection.Input, possibleSignalType, connectorUsage, unit);
        }

        protected Connector AddOutputConnectorInternal(PossibleSignalType possibleSignalType, ConnectorUsage connectorUsage, Unit unit = null)
        {
            return AddConnector(ConnectorDirection.Output, possibleSignalType, connectorUsage, unit);
        }

        /// <summary>
        /// Adds an input connector and, inside the given schema, its opposite connector that passes the
        /// signal on to the items of that schema.
        /// </summary>
        protected Connector AddInputConnectorWithOppositeSchemaConnector(Schema schema, PossibleSignalType possibleSignalType, ConnectorUsage connectorUsage)
        {
            var connector = AddConnector(ConnectorDirection.Input, possibleSignalType, connectorUsage, null);
            AddOppositeConnector(connector, schema, ConnectorDirection.Output);
            return connector;
        }

        /// <summary>
        /// Adds an output connector and, inside the given schema, its opposite connector that receives the
        /// signal from the items of that schema.
        /// </summary>
        protected Connector AddOutputConnectorWithOppositeSchemaConnector(Schema schema, PossibleSignalType possibleSignalType, ConnectorUsage connectorUsage)
        {
            var connector = AddConnector(ConnectorDirection.Output, possibleSignalType, connectorUsage, null);
            AddOppositeConnector(connector, schema, ConnectorDirection.Input);
            return connector;
        }

        /// <summary>
        /// Removes a connector (and its opposite connector), after disconnecting them.
        /// </summary>
        protected bool RemoveConnectorInternal(Connector connector)
        {
            if (connector == null || !(_inputConnectors.Contains(connector) || _outputConnectors.Contains(connector)))
            {
                return false;
            }

            if (connector.IsConnected)
            {
                connector.Schema?.Disconnect(connector.ConnectedTo);
            }

            var opposite = connector.OppositeConnector;
            if (opposite != null)
            {
                if (opposite.IsConnected)
                {
                    opposite.Schema?.Disconnect(opposite.ConnectedTo);
                }

                opposite.Schema?.RemoveSchemaInternalConnector(opposite);
            }

            _inputConnectors.Remove(connector);
            _outputConnectors.Remove(connector);
            return true;
        }

        /// <summary>
        /// Adds an error to each connector (and opposite connector) that is not connected.
        /// </summary>
        protected void VerifyThatConnectorsAreConnected()
        {
            var connectors = _inputConnectors.Concat(_outputConnectors).ToList();
            connectors.AddRange(connectors.Where(c => c.OppositeConnector != null).Select(c => c.OppositeConnector).ToList());

            if (connectors.Any(c => !c.IsConnected))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.AllConnectorsAreNotConnected, "All connectors are not connected");
            }
        }

        /// <summary>
        /// Each connection must lead from an output connector to an input connector.
        /// </summary>
        protected void VerifyAllConnectionDirections()
        {
            foreach (var connector in _inputConnectors.Where(c => c.IsConnected))
            {
                if (connector.ConnectedTo.Destination != connector)
                {
                    throw new InternalErrorException("Found input connector that is the source of a connection.");
                }
            }

            foreach (var connector in _outputConnectors.Where(c => c.IsConnected))
            {
                if (connector.ConnectedTo.Source != connector)
                {
                    throw new InternalErrorException("Found output connector that is the destination of a connection.");
                }
            }
        }

        /// <summary>
        /// Marks a connection from an output of this item to an input of this item as a loop.
        /// </summary>
        protected void CheckFor1NodeLoops()
        {
            foreach (var connector in _inputConnectors.Where(c => c.IsConnected))
            {
                var connection = connector.ConnectedTo;
                if (connection.Source.Parent == this && connection.Source.Type == ConnectorType.ItemExternal)
                {
                    AddCommonLanguageError(CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, "Item is part of a loop");
                    connection.AddCommonLanguageError(CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, "Connection is part of a loop");
                }
            }
        }

        private Connector AddConnector(ConnectorDirection direction, PossibleSignalType possibleSignalType, ConnectorUsage connectorUsage, Unit unit)
        {
            var connector = new Connector(this, null, direction, ConnectorType.ItemExternal, possibleSignalType, connectorUsage, unit);
            (direction == ConnectorDirection.Input ? _inputConnectors : _outputConnectors).Add(connector);
            return connector;
        }

        private void AddOppositeConnector(Connector connector, Schema schema, ConnectorDirection direction)
        {
            var opposite = new Connector(this, schema, direction, ConnectorType.SchemaInternal, connector.PossibleSignalType, connector.ConnectorUsage, null)
            {
                OppositeConnector = connector
            };
            connector.OppositeConnector = opposite;
            schema.AddSchemaInternalConnector(opposite);
        }
    }
}
