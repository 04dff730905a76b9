/*
 * Simulation node that drives its analog output with the Measure value given at construction.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class Constant : Node, IConstant
    {
        public Constant(Guid uniqueId, Guid parentId, Measure value, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
        {
            Value = value;
			// Needs the base Node to have created its connectors with an AnalogConnector first
			// among the outputs; otherwise the index or the cast throws.
			Output = (AnalogConnector)OutputConnectors[0];
        }

        public GateType GateType => GateType.Constant;
        public string Name => GateType.ToString();
		public AnalogConnector Output { get; }
		public Measure Value { get; }

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // The value is written on every call, whatever the visit order.
            Output[state] = Value;
        }
    }
}
