/*
 * Relational gates for the simulation. On each update a gate reads the two analog measures on its
 * X and Y connectors from the given SchemaState, compares them with one Measure operator, and
 * writes the boolean result to its Output connector. None of these gates keeps state between
 * updates, so the output depends only on the two current inputs, which is why each reports its
 * digital output as predictable. Name and ToString both come from GateType.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
	public class LessThan : Compare, IGate
	{
		public LessThan(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.LessThan;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		/// <summary>
		/// Reads both inputs and writes the output in one step. Any exception thrown here, for
		/// example by the Measure comparison, is caught by Node.Update, which then writes error
		/// signals to the outputs.
		/// </summary>
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
		}
		private bool GetUpdate(Measure x, Measure y) { return x < y; }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
	public class LessThanOrEqualTo : Compare, IGate
	{
		public LessThanOrEqualTo(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.LessThanOrEqualTo;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
		}
		private bool GetUpdate(Measure x, Measure y) { return x <= y; }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
	public class EqualTo : Compare, IGate
	{
		public EqualTo(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.EqualTo;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
		}
		/// <summary>
		/// Equality is whatever the Measure == operator defines; no tolerance is applied here.
		/// </summary>
		private bool GetUpdate(Measure x, Measure y) { return x == y; }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
	public class NotEqualTo : Compare, IGate
	{
		public NotEqualTo(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.NotEqualTo;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output, GetUpdate(state.GetSignal(X), state.GetSignal(Y)));
		}
		private bool GetUpdate(Measure x, Measure y) { return x != y; }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
}
