/*
 * Models a switch that uses a digital select signal to choose between two analogue inputs and
 * passes the chosen one to a single analogue output. Its input and output strategies are given at
 * construction. ReplicateForSchema copies the block into another schema. Verify only checks that
 * the three inputs and the one output are still there.
 */
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units.Interface;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    internal class BooleanSwitchOperator : Operator
    {
        public BooleanSwitchOperator() : base("BooleanSwitch", OperatorType.BooleanSwitch, new BooleanSwitchInputStrategy(), new BooleanSwitchOutputStrategy<SingleUnit>())
        {
            // Connectors are created in a fixed order (select, true case, false case), and each is
            // marked by its usage value.
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Select, null);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.TrueCase, null);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.FalseCase, null);
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, null);
        }

        protected BooleanSwitchOperator(Schema parentSchema, Operator itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new BooleanSwitchOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // No signal-type checks are made here. Wrong counts throw, and otherwise the result
            // comes only from HasErrors.
            base.Verify(database, offlineUsage);
            if (InputConnectors.Length != 3)
            {
                throw new InternalErrorException($"Found BooleanSwitch operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found BooleanSwitch operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            return !HasErrors;
        }
    }
}
