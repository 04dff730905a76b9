/*
 * Models a stateful pulse generator whose one analogue time input sets the pulse interval and
 * whose one digital output carries the pulses. Beyond the connector-count checks, Verify walks
 * back from the time input through any chain of Branch operators to find the Constant feeding it.
 * It reports a language error when no constant is found or when its value scales to less than 20
 * ms. Those two cases are recorded and show in the returned HasErrors, while broken connector
 * counts throw.
 */
using System.Linq;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Units.Repository;

namespace Obvavia.LanguageModel.Operators
{
    internal class PulseGeneratorOperator : OperatorWithState
    {
        /// <summary>
        /// The lowest interval, in milliseconds, that a connected constant may set.
        /// </summary>
        public const int ShortestPulseIntervalInMs = 20;

        public PulseGeneratorOperator()
            : base("PulseGenerator", OperatorType.PulseGenerator)
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Time, UnitRepository.GetUnitSystem<RalsaviaSI>().Millisecond);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied, null);
        }

        protected PulseGeneratorOperator(Schema parentSchema, OperatorWithState PulseGeneratorOperator)
            : base(parentSchema, PulseGeneratorOperator)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new PulseGeneratorOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);
            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found PulseGenerator operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found PulseGenerator operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }

            // The search starts at the only input, and the count check above ensures index 0
            // exists.
            Constant connectedConstant = SearchForConnectedConstant(InputConnectors[0]);

            if (connectedConstant == null)
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.PulseOperatorNotConnectedToConstant, "The input of PulseGenerator is not connected to a Constant");
            }
            else if (!ConstantValueIsGreaterOrEqualToShortestPulseInterval(connectedConstant))
            {
                AddCommonLanguageError(CommonBicLanguageErrorCodes.TheConnectedConstantToPulseHasInvalidValue, $"Pulse Generator is not connected to a Constant having value greater or equal to {ShortestPulseIntervalInMs} ms");
            }

            return !HasErrors;
        }

        /// <summary>
        /// Reads the unit from the constant's first output connector, then multiplies Value by the
        /// unit's Factor and by 1000 before comparing. For example, a Value of 15 with Factor 0.001
        /// gives 15 and fails, while 0.02 with Factor 1 gives 20 and passes. A missing unit or a
        /// quantity other than Time also fails.
        /// </summary>
        private static bool ConstantValueIsGreaterOrEqualToShortestPulseInterval(Constant constant)
        {
            var connectedConstantOutputConnector = constant.OutputConnectors.First();
            var unit = connectedConstantOutputConnector.Unit;
            // Casting to object makes the null test a reference comparison, bypassing any equality
            // operator the unit type defines.
            return (object)unit != null && unit.PhysicalQuantity == Ixrano.Units.Interface.PhysicalQuantity.Time && constant.Value * unit.Factor * 1000 >= ShortestPulseIntervalInMs;
        }

        /// <summary>
        /// Recurses through a BranchOperator's single input, so Constant to Branch to Branch to
        /// PulseGenerator still finds the constant. An unwired connector or any other source item
        /// yields null.
        /// </summary>
        private static Constant SearchForConnectedConstant(Connector connector)
        {
            if (!connector.IsConnected)
            {
                return null;
            }

            var connectedItem = connector.ConnectedTo.SourceItem;
            if (connectedItem is Constant connectedConstant)
            {
                return connectedConstant;
            }

            if (connectedItem is BranchOperator)
            {
                return SearchForConnectedConstant(connectedItem.InputConnectors[0]);
            }

            return null;
        }
    }
}
