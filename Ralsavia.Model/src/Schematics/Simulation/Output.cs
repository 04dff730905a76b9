/*
 * Schematic output nodes. The generic form binds its first input connector, and PWMOutput finds
 * its duty cycle and frequency inputs by connector usage. None of them computes anything on
 * update; they only hold connectors whose values stay in the SchemaState.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    /// <summary> DO NOT USE. (Use <see cref="Ralsavia.Model.Schematics.Simulation.AnalogOutput"/> or <see cref="Ralsavia.Model.Schematics.Simulation.DigitalOutput"/> Instead). </summary>
    public class Output<TSignal> : Node, IOutput where TSignal : ISignal
    {
        public Output(Guid uniqueId, Guid parentId, string name, OutputType outputType, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
        {
            Name = name;
            OutputType = outputType;
			// Throws IndexOutOfRangeException when the node has no input connector, and
			// InvalidCastException when the first one is not a Connector<TSignal>.
			Input = (Connector<TSignal>)InputConnectors[0];
        }

		public string Name { get; }
		public OutputType OutputType { get; }
		public Connector<TSignal> Input { get; }
        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // No-op
        }
    }
    public class DigitalOutput : Output<DigitalSignal>
    {
        public DigitalOutput(Guid uniqueId, Guid parentId, string name, OutputType outputType, SimulationWorkspace ws) : base(uniqueId, parentId, name, outputType, ws) { }
    }
    public class AnalogOutput : Output<AnalogSignal>
    {
        public AnalogOutput(Guid uniqueId, Guid parentId, string name, OutputType outputType, SimulationWorkspace ws) : base(uniqueId, parentId, name, outputType, ws) { }
    }

	public class PWMOutput : Node, IOutput
	{
        public PWMOutput(Guid uniqueId, Guid parentId, string name, OutputType outputType, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
        {
            Name = name;
            OutputType = outputType;
			// SingleOrDefault gives null when no connector has this usage and throws
			// InvalidOperationException when more than one has it; Cast throws if a match is not
			// an AnalogConnector.
			DutyCycle = GetInputConnectors(ConnectorUsage.DutyCycle).Cast<AnalogConnector>().SingleOrDefault();
			Frequency = GetInputConnectors(ConnectorUsage.Frequency).Cast<AnalogConnector>().SingleOrDefault();
        }

		public string Name { get; }
		public OutputType OutputType { get; }
		public AnalogConnector DutyCycle { get; }
		public AnalogConnector Frequency { get; }
        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // No-op
        }
	}
}
