/*
 * Defines the Toggle block, the simplest stateful shape here: one digital input and one digital
 * output, with state kept by the OperatorWithState base. The constructor sets that shape, and
 * ReplicateForSchema copies the block into another schema. Verify throws unless exactly one input
 * and one output exist.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class ToggleOperator : OperatorWithState
    {
        public ToggleOperator() : base("Toggle", OperatorType.Toggle)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        protected ToggleOperator(Schema parentSchema, ToggleOperator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new ToggleOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is discarded; the value returned is taken from HasErrors once the
            // count checks have passed.
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Toggle operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Toggle operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
