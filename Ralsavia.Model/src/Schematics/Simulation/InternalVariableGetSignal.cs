/*
 * Feeds a schema-internal digital variable back into the simulation. On each update the input
 * drives its output with its own SignalValue, but only if the schema's InternalVariableGetSet
 * collection holds an InternalVariableSetSignal with the same SignalIdentifier.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class InternalVariableGetSignal : DigitalInput, IInternalVariableGetSet
    {
        public InternalVariableGetSignal(Guid uniqueId, Guid parentId, uint signalIdentifier, string presentationName, SimulationWorkspace ws)
            : base(uniqueId, parentId, presentationName,InputType.InternalVariableGetSignal, ws)
        {
            SignalIdentifier = signalIdentifier;
            PresentationName = presentationName;
        }

        public uint SignalIdentifier { get; }

        public string PresentationName { get; }
        
        /// <summary>The signal value in a simulation test.</summary>
        public bool SignalValue { get; set; }

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            // The value written is this object's SignalValue, not the matching setter's. With no
            // matching setter the output is left untouched, and each extra match writes the same
            // value again.
            foreach (var gateOrIo in state.Schema.InternalVariableGetSet)
            {
                if (gateOrIo is InternalVariableSetSignal && gateOrIo.SignalIdentifier == SignalIdentifier)
                {
                    state.SetSignal(Output as DigitalConnector, SignalValue);
                }
            }
        }
    }
}
