/*
 * Models a stateful off-delay timer. It has a digital signal input, an analogue time input whose
 * default unit is the millisecond of the repository's RalsaviaSI system, and one digital output. The
 * stateful base takes no strategies. ReplicateForSchema uses the copy constructor to place the
 * timer in another schema, and Verify throws if the two-input, one-output shape is broken.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    internal class OffDelayTimerOperator : OperatorWithState
    {
        public OffDelayTimerOperator(Schema parentSchema, OperatorWithState itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new OffDelayTimerOperator(parentSchema, this);
        }

        public OffDelayTimerOperator() : base("OffDelayTimer", OperatorType.OffDelayTimer)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);

            // This is the second input. The unit system is cast to SI to read its Millisecond
            // unit.
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Time, UnitRepository.GetUnitSystem<RalsaviaSI>().Millisecond);

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            // Only counts are checked here, not connector types or the time value.
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found OffDelayTimer operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found OffDelayTimer operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
