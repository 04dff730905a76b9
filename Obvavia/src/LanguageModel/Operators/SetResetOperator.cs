/*
 * Defines the SetReset block: two digital inputs, Set and Reset, feed one digital output, and its
 * state is held through the OperatorWithState base. The default constructor builds these
 * connectors. ReplicateForSchema copies the block into another schema. Verify then checks that
 * exactly two inputs and one output are present.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class SetResetOperator : OperatorWithState
    {
        public SetResetOperator() : base("SetReset", OperatorType.SetReset)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Set);
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Reset);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Adds no connectors of its own, so the copy gets its connectors only through the base,
        /// and Verify later insists on the same two-in, one-out shape.
        /// </summary>
        protected SetResetOperator(Schema parentSchema, SetResetOperator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new SetResetOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found SetReset operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found SetReset operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
