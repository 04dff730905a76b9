/*
 * Models a language item that holds its own nested Schema. Connectors are created by helpers that
 * are given that Schema and that give each one an opposite connector. UpdateConnectorProperties
 * keeps the signal type and unit of both sides in step: it follows the chain from whichever side
 * is connected, picks where the values come from by whether the chain has a source item, a
 * destination item, both or neither, and writes them onto the chain's function object connectors.
 * Verify and ClearErrors handle the object first and its nested schema second.
 */
using System;
using System.Linq;
using Obvavia.Database;
using Obvavia.Graph;
using Obvavia.Graph.GraphAbstractions;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel
{
    using Errors;
    using Errors.Exceptions;
    using Operations;

    using Connector = Graph.Connector;

    internal class FunctionObject : LanguageItem, IFunctionObject
    {
        public FunctionObjectType Type { get; }

        public ushort Identifier { get; }

        ISchema IFunctionObject.Schema => this.Schema;

        IConnector IFunctionObject.AddInputConnector()
        {
            return AddInputConnector();
        }

        IConnector IFunctionObject.AddOutputConnector()
        {
            return AddOutputConnector();
        }

        bool IFunctionObject.RemoveConnector(IConnector connectorToRemove)
        {
            // The cast throws InvalidCastException for an IConnector that is not a Connector.
            return RemoveConnector((Connector)connectorToRemove);
        }

        public FunctionObject(FunctionObjectType type, ushort identifier)
            : base("FunctionObject", LanguageItemType.FunctionObject, null, null)
        {
            Type = type;
            Identifier = identifier;

            // Passing this as parent satisfies the Schema constructor, which accepts only an
            // IBodyworkInterfaceConfiguration or IFunctionObject parent.
            this.Schema = new Schema(this);
        }

        public FunctionObject(Schema parentSchema, FunctionObject itemToReplicate) :
            base(parentSchema, itemToReplicate)
        {
            Type = itemToReplicate.Type;
            Identifier = itemToReplicate.Identifier;

            // The replica gets a new Schema of its own instead of sharing the nested schema of
            // itemToReplicate.
            Schema = new Schema(this);
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new FunctionObject(parentSchema, this);
        }

        public Schema Schema { get; }

        public Connector AddInputConnector()
        {
            // The connector starts open to any signal type; UpdateConnectorProperties below
            // assigns its SignalType and Unit.
            return AddInputConnectorWithOppositeSchemaConnector(this.Schema, PossibleSignalType.Any, ConnectorUsage.Implied);
        }

        public Connector AddOutputConnector()
        {
            return AddOutputConnectorWithOppositeSchemaConnector(this.Schema, PossibleSignalType.Any, ConnectorUsage.Implied);
        }

        public bool RemoveConnector(Connector connectorToRemove)
        {
            return RemoveConnectorInternal(connectorToRemove);
        }

        public override void UpdateConnectorProperties(Connector connector)
        {
            // With neither side connected there is no chain to read, so both sides fall back to
            // Unknown with no unit.
            if (!connector.IsConnected && !connector.OppositeConnector.IsConnected)
            {
                connector.SignalType = SignalType.Unknown;
                connector.Unit = null;
                connector.OppositeConnector.SignalType = SignalType.Unknown;
                connector.OppositeConnector.Unit = null;
                return;
            }

            // This connector's own connection is preferred; if it has none, the opposite
            // connector's connection starts the chain.
            var connectorChain = ConnectorChainDepicter.DepictConnectorChain(connector.ConnectedTo ?? connector.OppositeConnector.ConnectedTo);
            if (connectorChain == null)
            {
                return;
            }

            if (connectorChain.HasSourceItem && connectorChain.HasDestinationItem)
            {
                // With both ends present, the first connector's values are copied onto the
                // function object connectors, and then the first and last connectors recompute
                // their own properties.
                var connectorToCopyPropertiesFrom = connectorChain.FirstConnectorInChain;

                UpdateAllFunctionObjectConnectors(connectorChain, connectorToCopyPropertiesFrom);

                connectorChain.FirstConnectorInChain.UpdateConnectorProperties();
                connectorChain.LastConnectorInChain.UpdateConnectorProperties();
            }
            else if (connectorChain.HasSourceItem)
            {
                UpdateAllFunctionObjectConnectors(connectorChain, connectorChain.FirstConnectorInChain);
            }
            else if (connectorChain.HasDestinationItem)
            {
                // The chain is reset to Unknown before the last connector recomputes, so that
                // update runs against cleared values; its result is then copied back onto the
                // function object connectors.
                UpdateAllFunctionObjectConnectors(connectorChain, SignalType.Unknown, null);

                connectorChain.LastConnectorInChain.UpdateConnectorProperties();
                UpdateAllFunctionObjectConnectors(connectorChain, connectorChain.LastConnectorInChain);
            }
            else
            {
                // No item at either end, so the chain has nothing to take values from.
                UpdateAllFunctionObjectConnectors(connectorChain, SignalType.Unknown, null);
            }
        }

        private static void UpdateAllFunctionObjectConnectors(ConnectorChain connectorChain, Connector connectorToCopyPropertiesFrom)
        {
            UpdateAllFunctionObjectConnectors(connectorChain, connectorToCopyPropertiesFrom.SignalType, connectorToCopyPropertiesFrom.Unit);
        }

        private static void UpdateAllFunctionObjectConnectors(ConnectorChain connectorChain, SignalType signalTypeToUpdateTo, Ixrano.Units.Unit unitToUpdateTo)
        {
            // Only connectors whose parent is a FunctionObject are written; connectors of other
            // items in the chain keep their values.
            foreach (var connector in connectorChain.ChainOfConnectors.Where(connector => connector.Parent is FunctionObject))
            {
                connector.SignalType = signalTypeToUpdateTo;
                connector.Unit = unitToUpdateTo;
            }
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is discarded; the outcome is read from HasErrors after the nested
            // schema has been verified.
            base.Verify(database, offlineUsage);

            this.Schema.Verify(database, offlineUsage);

            return !HasErrors;
        }

        public override void ClearErrors()
        {
            base.ClearErrors();

            this.Schema.ClearErrors();
        }
    }
}
