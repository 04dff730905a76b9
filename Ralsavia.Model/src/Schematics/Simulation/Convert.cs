/*
 * Single-input, single-output converter gates. The base class binds the node's first input and
 * first output connectors to typed properties, and each subclass supplies the mapping applied on
 * update: analog to analog, analog to digital, or digital to analog. On each update the input
 * signal is read from the SchemaState, passed through the mapping and written to the output, and
 * Node.Update turns any exception into error signals.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
	public abstract class Convert<TInSignal, TOutSignal> : Node, IGate
		where TInSignal : ISignal
		where TOutSignal : ISignal
	{
		protected Convert(Guid uniqueId, Guid parentId, GateType type, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
		{
			GateType = type;
			// Runs after the Node constructor has filled InputConnectors and OutputConnectors, so
			// the connectors must already be in the workspace. A missing connector throws
			// IndexOutOfRangeException, and one of the wrong signal type throws
			// InvalidCastException.
			Input = (Connector<TInSignal>)InputConnectors[0];
			Output = (Connector<TOutSignal>)OutputConnectors[0];
		}
		public Connector<TInSignal> Input { get; }
		public Connector<TOutSignal> Output { get; }
		public GateType GateType { get; }
		public string Name => GateType.ToString();
		public override string ToString() { return Name; }
	}

	public abstract class AnalogToAnalogConverter : Convert<AnalogSignal, AnalogSignal>
	{
		public abstract Measure Convert(Measure input);

		protected AnalogToAnalogConverter(Guid uniqueId, Guid parentId, GateType type, SimulationWorkspace ws) : base(uniqueId, parentId, type, ws) { }

		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output as AnalogConnector, Convert(state.GetSignal(Input)));
		}
	}

	public class UnitScaling : AnalogToAnalogConverter
	{
		public UnitScaling(Guid uniqueId, Guid parentId, SimulationWorkspace ws) : base(uniqueId, parentId, GateType.UnitScaling, ws) { }

		/// <summary>
		/// Returns the input Measure indexed by the output connector's Unit, so the target unit is
		/// set by how that connector was built.
		/// </summary>
		public override Measure Convert(Measure input) => input[Output.Unit];
	}
	public class StepwiseLinearConverter : AnalogToAnalogConverter
	{
		private readonly Func<Measure, Measure> _conversion;

		/// <summary>
		/// The delegate is stored as given and called once per update; its shape, step points
		/// included, is left entirely to the caller.
		/// </summary>
		public StepwiseLinearConverter(Guid uniqueId, Guid parentId, Func<Measure, Measure> conversion, SimulationWorkspace ws) : base(uniqueId, parentId, GateType.StepwiseLinearConversion, ws)
		{
			_conversion = conversion;
		}

		public override Measure Convert(Measure input) => _conversion(input);
	}
	public class AnalogToDigitalConverter : Convert<AnalogSignal, DigitalSignal>
	{
		private readonly Func<Measure, bool> _convert;

		public AnalogToDigitalConverter(Guid uniqueId, Guid parentId, GateType type, SimulationWorkspace ws, Func<Measure, bool> convert) : base(uniqueId, parentId, type, ws)
		{
			_convert = convert;
		}

		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output as DigitalConnector, _convert(state.GetSignal(Input)));
		}
	}

	public class DigitalToAnalogConverter : Convert<DigitalSignal, AnalogSignal>
	{
		private readonly Func<bool, Measure> _convert;

		public DigitalToAnalogConverter(Guid uniqueId, Guid parentId, GateType type, SimulationWorkspace ws, Func<bool, Measure> convert) : base(uniqueId, parentId, type, ws)
		{
			_convert = convert;
		}

		internal override void UpdateSignals(SchemaState state, VisitOrder order)
		{
			state.SetSignal(Output as AnalogConnector, _convert(state.GetSignal(Input)));
		}
	}
}
