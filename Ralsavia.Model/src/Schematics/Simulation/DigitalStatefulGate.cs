using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
    /// <summary>
    /// This type of operations can save some internal state for each schema that they are connected
    /// to. The internal state is identified in the schema and can be used by for instance optimizers.
    /// </summary>
    public abstract class DigitalStatefulGate : StatefulGate<DigitalSignal>
    {
        protected DigitalStatefulGate(Guid uniqueId, Guid parentId, StateId stateId, SimulationWorkspace ws)
            : base(uniqueId, parentId, stateId, ws)
        {
        }

        /// <summary>Units of the signals - not used in digital gates</summary>
        public override Unit Unit => null;

        public bool this[SchemaState state]
        {
            get => state.GetState(this);
            set => state.SetState(this, value, polled: false);
        }

        /// <summary>Implementation for internal state.</summary>
        protected abstract bool UpdateState(DigitalSignal current, SchemaState state);

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order)
        {
            state.SetState(this, UpdateState(state.GetState(this), state), polled: false);
        }

        #endregion
    }
}
