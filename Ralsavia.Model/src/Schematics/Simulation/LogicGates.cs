/*
 * Boolean gates. The base class casts every input connector to DigitalConnector and binds the
 * first output; And, Or and Not each compute a bool from the inputs' values in the SchemaState and
 * write it through the output's indexer. None of them keeps state, so each reports a predictable
 * digital output.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
	public abstract class LogicGate : Node
	{
		public LogicGate(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
		{
			// Cast runs during ToArray, so a non-digital input throws InvalidCastException while
			// the gate is being constructed.
			Inputs = InputConnectors.Cast<DigitalConnector>().ToArray();
			Output = (DigitalConnector)OutputConnectors[0];
		}

		public DigitalConnector[] Inputs { get; }
		public DigitalConnector Output { get; }
	}

    public class And : LogicGate, IGate
	{
		public And(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }

		public GateType GateType => GateType.And;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			Output[state] = GetUpdate(state);
		}
		/// <summary>
		/// All is true for an empty input array, so an And with no inputs outputs true.
		/// </summary>
		private bool GetUpdate(SchemaState state) { return Inputs.Select(input => input[state]).All(input => input); }
		public override bool DigitalOutputIsPredictable() { return true; }
	}

    public class Or : LogicGate, IGate
	{
		public Or(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.Or;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			Output[state] = GetUpdate(state);
		}
		/// <summary>
		/// Any is false for an empty array, so an Or with no inputs outputs false.
		/// </summary>
		private bool GetUpdate(SchemaState state) { return Inputs.Select(input => input[state]).Any(input => input); }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
    public class Not : LogicGate, IGate
	{
		public Not(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, ws) { }
		public GateType GateType => GateType.Not;
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			Output[state] = GetUpdate(state);
		}
		/// <summary>
		/// Only the first input is read. With no inputs, the resulting IndexOutOfRangeException is
		/// caught by Node.Update.
		/// </summary>
		private bool GetUpdate(SchemaState state) { return !Inputs[0][state]; }
		public override bool DigitalOutputIsPredictable() { return true; }
	}
}
