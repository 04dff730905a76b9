/*
 * Toggle button gate: a positive flank on its second input connector flips a stored boolean, which
 * is mirrored on its output and kept per schema as the gate's state.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class PushButton : DigitalStatefulGate
    {
        public PushButton(Guid uniqueId, Guid parentId, StateId stateId, SimulationWorkspace ws, bool canBePersistent = false)
            : base(uniqueId, parentId, stateId, ws)
        {
            Input = (DigitalConnector) InputConnectors[1];
            Output = (DigitalConnector)OutputConnectors[0];

            GateType = canBePersistent ? GateType.PushButtonWithPersistent : GateType.PushButton;
        }

        #region Overrides of DigitalStatefulGate

        public override GateType GateType { get; }

        #endregion

        #region Overrides of Gate

        public override string Name => GateType.ToString();

        #endregion

        /// <summary>The input connector</summary>
        public DigitalConnector Input { get; }

        /// <summary>The output connector</summary>
        public DigitalConnector Output { get; }

        #region Overrides of StatefulGate<AnalogDataValue>

        /// <summary>
        /// The value SetSignal returns becomes the stored state through
        /// DigitalStatefulGate.UpdateSignals. With no prior state, last is false. A press with a
        /// high input gives true ^ false = true, and the next press gives true ^ true = false. Any
        /// step without a positive flank rewrites the last value.
        /// </summary>
        protected override bool UpdateState(DigitalSignal current, SchemaState state)
        {
            var input = state.GetSignal(Input);
            var last = current?.Value ?? false;
            return input.Flank > 0 ? state.SetSignal(Output, input ^ last) : state.SetSignal(Output, last);
        }

        #endregion
    }
}
