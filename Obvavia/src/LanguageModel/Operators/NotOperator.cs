/*
 * Models a digital inverter with exactly one input and one output, both fixed to Digital, so no
 * connector strategies are passed. ReplicateForSchema copies it into another schema through the
 * protected constructor. Verify throws if the one-in, one-out shape has been broken.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal class NotOperator : Operator
    {
        public NotOperator()
            : base("Not", OperatorType.Not, null, null)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        protected NotOperator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new NotOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is discarded, and only HasErrors decides the return value. Wrong
            // connector counts throw instead of being recorded.
            base.Verify(database, offlineUsage);
            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Not operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Not operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
