/*
 * Schematic input nodes. Each one binds its first output connector and records a name and an input
 * type, but computes nothing on update, so the value on that connector is whatever the SchemaState
 * already holds.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class Input<TSignal> : Node, IInput where TSignal : ISignal
    {
        public Input(Guid uniqueId, Guid parentId, string name, InputType inputType, SimulationWorkspace ws) : base(uniqueId, parentId, ws)
        {
            Name = name;
            InputType = inputType;
            Output = (Connector<TSignal>)OutputConnectors[0];
            // Captured once here. For an analog connector without a fixed kind, this reads the
            // connection's type, so the wiring must exist before the node is built.
            SignalType = Output.SignalType;
        }

        public string Name { get; }
        public InputType InputType { get; }
        public SignalType SignalType { get; }
		public Connector<TSignal> Output { get; }

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // No-op
        }
    }

    public class AnalogInput : Input<AnalogSignal>
    {
        public AnalogInput(Guid uniqueId, Guid parentId, string name, InputType inputType, SimulationWorkspace ws) : base(uniqueId, parentId, name, inputType, ws) { }
    }
    public class DigitalInput : Input<DigitalSignal>
    {
        public DigitalInput(Guid uniqueId, Guid parentId, string name, InputType inputType, SimulationWorkspace ws) : base(uniqueId, parentId, name, inputType, ws) { }
    }
}
