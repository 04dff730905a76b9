/*
 * Toggle flip-flop: each rising flank of Input inverts the stored value and writes it to Output.
 * Between flanks, Output repeats the stored value, which starts as false. The gate type depends on
 * canBePersistent.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class Toggle : DigitalStatefulGate
    {
        public Toggle(Guid uniqueId, Guid parentId, StateId stateId, SimulationWorkspace ws, bool canBePersistent = false) :
            base(uniqueId, parentId, stateId, ws)
        {
            // Takes the first input connector and the first output connector by position.
            Input = (DigitalConnector)InputConnectors[0];
            Output = (DigitalConnector)OutputConnectors[0];
            GateType = canBePersistent ? GateType.ToggleWithPersistent : GateType.Toggle;
        }

        // Added here because GateType virtual on node.
        /// <inheritdoc />
        public override GateType GateType { get; }

        /// <inheritdoc />
        public override string Name => GateType.ToString();

        public DigitalConnector Input { get;  }
        public DigitalConnector Output { get; }

        protected override bool UpdateState(DigitalSignal current, SchemaState state)
        {
            var input = state.GetSignal<DigitalSignal>(Input);
            var store = current?.Value ?? false;

            // For example, stored false with a rising flank gives true XOR false, which is true;
            // the next rising flank gives true XOR true, which is false.
            return input.Flank > 0 ? 
                state.SetSignal(Output, input ^ store) : // only update on flank up
                state.SetSignal(Output, store);
        }
    }
}
