using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;
using Ixrano.Units;

namespace Obvavia.LanguageModel.ConnectorUpdateStrategies
{
    internal class AggregateInputPropertiesToOutput<TUnitAggregateStrategy> 
        : IOutputConnectorsUpdateStrategy, ICloneable
        where TUnitAggregateStrategy : IUnitAggregateStrategy, new()
    {
        public object Clone()
        {
            return new AggregateInputPropertiesToOutput<TUnitAggregateStrategy>();
        }

        public TUnitAggregateStrategy UnitAggregateStrategy { get; }

        public AggregateInputPropertiesToOutput()
        {
            UnitAggregateStrategy = new TUnitAggregateStrategy();
        }

        public void Update(IEnumerable<Connector> outputConnectors, IEnumerable<Connector> inputConnectors)
        {
            UpdateOutputs(outputConnectors, inputConnectors, UnitAggregateStrategy);
        }

        /// <summary>
        /// Gives each output connector the signal type of the first of the inputs (where the output can take
        /// more than one type) and the unit that the unit aggregate strategy makes of the inputs' units (none
        /// if an input has none). An output that changes lets the item it is connected to update.
        /// </summary>
        internal static void UpdateOutputs(IEnumerable<Connector> outputConnectors, IEnumerable<Connector> inputConnectors, IUnitAggregateStrategy unitAggregateStrategy)
        {
            var inputs = inputConnectors.ToList();
            Unit unit = null;
            if (inputs.Count > 0 && inputs.All(input => input.Unit != null))
            {
                unit = inputs.Select(input => input.Unit).Aggregate(unitAggregateStrategy.Aggregate);
            }

            foreach (var output in outputConnectors)
            {
                var signalType = output.SignalType;
                if (Connector.TryToGetValidSignalTypes(output.PossibleSignalType).Count > 1)
                {
                    signalType = inputs.Count > 0 ? inputs[0].SignalType : SignalType.Unknown;
                }

                // An output being updated further up the call stack (a loop in the schema) is left alone.
                _outputsBeingUpdated = _outputsBeingUpdated ?? new HashSet<Connector>();
                if ((output.SignalType == signalType && output.Unit == unit) || !_outputsBeingUpdated.Add(output))
                {
                    continue;
                }

                try
                {
                    output.SignalType = signalType;
                    output.Unit = unit;
                    output.ConnectedTo?.Destination.UpdateConnectorProperties();
                }
                finally
                {
                    _outputsBeingUpdated.Remove(output);
                }
            }
        }

        [ThreadStatic]
        private static HashSet<Connector> _outputsBeingUpdated;
    }
}
