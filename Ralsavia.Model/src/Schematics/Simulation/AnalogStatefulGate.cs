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
    public abstract class AnalogStatefulGate : StatefulGate<AnalogSignal>
    {
        protected AnalogStatefulGate(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws)
            : base(uniqueId, parentId, stateId, ws)
        {
            Unit = unit;
        }

        public override Unit Unit { get; }

        public Measure this[SchemaState state]
        {
            get => state.GetState(this);
            set => state.SetState(this, value, polled: false);
        }

        /// <summary>Implementation for internal state.</summary>
        protected abstract void UpdateState(SchemaState state);

        #region Overrides of Gate

        internal override void UpdateSignals(SchemaState state, VisitOrder order )
        {
            UpdateState(state);
        }

        #endregion
    }
}
