/*
 * Models a stateful on-delay timer with the same connectors as the off-delay timer: a digital
 * signal input, an analogue time input defaulting to RalsaviaSI milliseconds, and one digital output.
 * The copy constructor and ReplicateForSchema move it into another schema. Verify enforces exactly
 * two inputs and one output by throwing.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units.Repository;


namespace Obvavia.LanguageModel.Operators
{
    internal class OnDelayTimerOperator : OperatorWithState
    {
        public OnDelayTimerOperator(Schema parentSchema, OperatorWithState itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new OnDelayTimerOperator(parentSchema, this);
        }

        public OnDelayTimerOperator() : base("OnDelayTimer", OperatorType.OnDelayTimer)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);

            // The time connector is created second, after the signal input. Its millisecond unit
            // comes from the SI-cast unit system.
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Time, UnitRepository.GetUnitSystem<RalsaviaSI>().Millisecond);

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            // Only connector counts are checked, and the delay value itself is never inspected
            // here.
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found OnDelayTimer operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found OnDelayTimer operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
