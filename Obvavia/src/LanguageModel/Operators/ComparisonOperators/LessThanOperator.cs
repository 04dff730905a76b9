/*
 * Defines the LessThan comparison: two analogue inputs, Left and Right, feed one digital output.
 * The constructor gives the base a fresh FirstConnectedUnitRules object and null, then adds the
 * connectors. ReplicateForSchema copies the block into another schema, and Verify throws on any
 * other connector count.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators.ComparisonOperators
{
    internal class LessThanOperator : Operator
    {
        public LessThanOperator() : base("LessThan", OperatorType.LessThan, new FirstConnectedUnitRules(), null)
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        protected LessThanOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new LessThanOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            // Example: three inputs give Length 3, which fails this test and throws with 3 in the
            // message, so HasErrors is never reached.
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found LessThan operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found LessThan operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            // Reached only when both counts match, so true here means HasErrors was false at that
            // point.
            return !HasErrors;
        }
    }
}
