/*
 * Digital output that marks where a schema-internal variable is set; an InternalVariableGetSignal
 * in the same schema drives its output only when one of these carries its SignalIdentifier.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class InternalVariableSetSignal : DigitalOutput, IInternalVariableGetSet
    {
        public InternalVariableSetSignal(Guid uniqueId, Guid parentId, uint signalIdentifier, string presentationName, SimulationWorkspace ws)
            : base(uniqueId, parentId, presentationName, OutputType.InternalVariableSetSignal, ws)
        {
            SignalIdentifier = signalIdentifier;
            PresentationName = presentationName;
        }

        public uint SignalIdentifier { get; }

        public string PresentationName { get; }
    }
}
