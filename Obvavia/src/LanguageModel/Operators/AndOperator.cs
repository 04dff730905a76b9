/*
 * Models a digital AND block whose inputs can be added and removed between 2 and 255, while it
 * keeps one digital output. The public constructor builds a new block. ReplicateForSchema uses the
 * protected constructor to copy the block into another schema. Verify rechecks the same connector
 * limits that AddInputConnector and RemoveInputConnector keep during editing.
 */
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class AndOperator : Operator
    {
        /// <summary>
        /// Counts outside 2..255 are rejected before any connector is created, so a block with 1 or
        /// 256 inputs is never built. Both strategies are null, and every connector is fixed to
        /// Digital.
        /// </summary>
        public AndOperator(int numberOfInputConnectors)
            : base("And", OperatorType.And, null, null)
        {
            if (numberOfInputConnectors < 2 || numberOfInputConnectors > 255)
            {
                throw new InternalErrorException("The And operator must have at least two input connectors, but can only have a maximum of 255.");
            }

            for (int i = 0; i < numberOfInputConnectors; i++)
            {
                AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
            }

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        protected AndOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new AndOperator(parentSchema, this);
        }

        /// <summary>
        /// Returns null instead of throwing once 255 inputs exist, so callers must check the
        /// result. The method is sealed, so subclasses cannot lift the cap.
        /// </summary>
        public sealed override Connector AddInputConnector()
        {
            if (InputConnectors.Length >= 255)
            {
                return null;
            }
            return AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        public override bool RemoveInputConnector(Connector connectorToRemove)
        {
            // The && chain short-circuits, so RemoveConnectorInternal never runs for a null
            // connector, for an output connector, or when only two inputs remain. The block
            // therefore never drops below two inputs.
            return connectorToRemove != null && InputConnectors.Length > 2 && connectorToRemove.Direction == ConnectorDirection.Input && RemoveConnectorInternal(connectorToRemove);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is ignored, but any errors it records still show up through
            // HasErrors at the end.
            base.Verify(database, offlineUsage);
            // This is the constructor's range again, since >= 256 means the same as > 255. Broken
            // structure throws here rather than being reported as a user error.
            if (InputConnectors.Length < 2 || InputConnectors.Length >= 256)
            {
                throw new InternalErrorException($"Found And operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found And operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            if (InputConnectors.Any(inputConnector => inputConnector.SignalType != SignalType.Digital))
            {
                throw new InternalErrorException("Found input connector for And operator with a signal type other than Digital.");
            }

            if (OutputConnectors.Any(outputConnector => outputConnector.SignalType != SignalType.Digital))
            {
                throw new InternalErrorException("Found output connector for And operator with a signal type other than Digital.");
            }

            return !HasErrors;
        }
    }
}
