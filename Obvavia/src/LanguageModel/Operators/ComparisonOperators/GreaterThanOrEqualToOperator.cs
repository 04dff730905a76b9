/*
 * Defines the GreaterThanOrEqualTo comparison: analogue Left and Right inputs yield one digital
 * output. The constructor gives the base a new FirstConnectedUnitRules object and null and adds
 * the three connectors. ReplicateForSchema copies the block into a target schema, and Verify then
 * demands exactly two inputs and one output.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators.ComparisonOperators
{
    internal class GreaterThanOrEqualToOperator : Operator
    {
        public GreaterThanOrEqualToOperator() : base("GreaterThanOrEqualTo", OperatorType.GreaterThanOrEqualTo, new FirstConnectedUnitRules(), null)
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Accepts any Operator as the source and adds no connectors, so the copy's shape comes
        /// entirely from the base copy.
        /// </summary>
        protected GreaterThanOrEqualToOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new GreaterThanOrEqualToOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found GreaterThanOrEqualTo operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            // Example: a copy holding two inputs but zero outputs passes the first check, then
            // throws here with the count 0 in the message.
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found GreaterThanOrEqualTo operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
