/*
 * Models a digital OR block with 2 to 255 inputs and one digital output, built and edited the same
 * way as AndOperator. The constructor rejects counts outside that range. AddInputConnector stops
 * at 255 and RemoveInputConnector stops at two. Verify rechecks those counts and the single
 * output, and ReplicateForSchema copies the block into another schema through the protected
 * constructor.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class OrOperator : Operator
    {
        public OrOperator(int numberOfInputConnectors)
            : base("Or", OperatorType.Or, null, null)
        {
            // For example, 3 builds three Digital inputs, while 1 or 256 throws before any
            // connector exists.
            if (numberOfInputConnectors < 2 || numberOfInputConnectors > 255)
            {
                throw new InternalErrorException("The Or operator must have at least two input connectors, but can only have a maximum of 255.");
            }

            for (int i = 0; i < numberOfInputConnectors; i++)
            {
                AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
            }

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        protected OrOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new OrOperator(parentSchema, this);
        }

        public sealed override Connector AddInputConnector()
        {
            // Returns null rather than throwing at the cap, so callers must handle a null
            // connector.
            if (InputConnectors.Length >= 255)
            {
                return null;
            }
            return AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        public override bool RemoveInputConnector(Connector connectorToRemove)
        {
            // RemoveConnectorInternal runs only after the null, count and direction checks all
            // pass, so the input count never falls below two.
            return connectorToRemove != null && InputConnectors.Length > 2 && connectorToRemove.Direction == ConnectorDirection.Input && RemoveConnectorInternal(connectorToRemove);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            // This is the constructor's range again: 256 or more is the same as more than 255.
            if (InputConnectors.Length < 2 || InputConnectors.Length >= 256)
            {
                throw new InternalErrorException($"Found Or operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Or operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
