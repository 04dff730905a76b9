/*
 * Defines the GreaterThan comparison, which turns two analogue inputs, Left and Right, into one
 * digital output. The constructor hands the base a fresh FirstConnectedUnitRules object and null,
 * then adds the connectors. ReplicateForSchema builds the copy for another schema through the
 * protected constructor, and Verify checks the connector counts after the base checks.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators.ComparisonOperators
{
    internal class GreaterThanOperator : Operator
    {
        public GreaterThanOperator() : base("GreaterThan", OperatorType.GreaterThan, new FirstConnectedUnitRules(), null)
        {
            // Left and Right are both analogue with no unit given here, unlike the Timer's
            // millisecond input.
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        protected GreaterThanOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new GreaterThanOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found GreaterThan operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found GreaterThan operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
