/*
 * One-step delay gates for analog and digital signals. Each update writes the value held from the
 * previous update to the output and keeps the current input for the next update.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
	public class AnalogDelay : AnalogStatefulGate
	{
		public AnalogDelay(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws) : base(uniqueId, parentId, stateId, unit, ws)
		{
			Input = (AnalogConnector)InputConnectors[0];
			Output = (AnalogConnector)OutputConnectors[0];
		}

		public AnalogConnector Input { get; }
		public AnalogConnector Output { get; }
		public override GateType GateType => GateType.Delay;
		public override string Name => GateType.ToString();

		protected override void UpdateState(SchemaState state)
		{
			var value = state.GetState(this);
			var input = state.GetSignal(Input);
			// The output is written before the new state is stored, so it trails the input by one
			// update. For inputs 1, 2, 3 the outputs are zero, 1, 2, where the first zero comes
			// from Unit.Zero because no state exists yet.
			state.SetSignal(Output, value?.Value ?? Unit.Zero);
			state.SetState(this, input, false);
		}
	}

	public class DigitalDelay : DigitalStatefulGate
	{
		public DigitalDelay(Guid uniqueId, Guid parentId, StateId stateId, SimulationWorkspace ws) : base(uniqueId, parentId, stateId, ws)
		{
			Input = (DigitalConnector)InputConnectors[0];
			Output = (DigitalConnector)OutputConnectors[0];
		}

		public DigitalConnector Input { get; }
		public DigitalConnector Output { get; }
		public override GateType GateType => GateType.Delay;
		public override string Name => GateType.ToString();

		protected override bool UpdateState(DigitalSignal current, SchemaState state)
		{
			// current is the held value, and false is written before any exists; the input read
			// now is returned for the next step.
			state.SetSignal(Output, current?.Value ?? false);
			return state.GetSignal(Input);
		}
	}
}
