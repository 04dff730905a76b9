/*
 * Defines the Timer block: a digital input and an analogue time input feed one digital output, and
 * its state is kept by the OperatorWithState base. Construction fixes this connector shape, and
 * ReplicateForSchema copies the block into another schema. Verify rejects any instance whose
 * counts differ from two inputs and one output.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    internal class TimerOperator : OperatorWithState
    {
        public TimerOperator() : base("Timer", OperatorType.Timer)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
            // The time input carries the RalsaviaSI millisecond unit, rather than leaving the unit
            // open as the other inputs do.
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Time, UnitRepository.GetUnitSystem<RalsaviaSI>().Millisecond);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        protected TimerOperator(Schema parentSchema, OperatorWithState itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new TimerOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            // A wrong count throws instead of returning false; false comes only from HasErrors
            // after both checks pass.
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found Timer operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Timer operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
