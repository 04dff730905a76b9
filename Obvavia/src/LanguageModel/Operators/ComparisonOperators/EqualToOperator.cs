/*
 * Defines the EqualTo comparison: two analogue inputs, Left and Right, produce one digital output.
 * Each instance passes its own new FirstConnectedUnitRules object and a null to the base Operator.
 * ReplicateForSchema copies the block into another schema, and Verify throws unless the two-in,
 * one-out shape holds.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators.ComparisonOperators
{
    internal class EqualToOperator : Operator
    {
        public EqualToOperator() : base("EqualTo", OperatorType.EqualTo, new FirstConnectedUnitRules(), null)
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Left);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Right);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        protected EqualToOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new EqualToOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base checks run first. A bad connector count then throws, and otherwise the
            // result is the negation of HasErrors.
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found EqualTo operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found EqualTo operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
