/*
 * Abstract base for gates that keep per-schema state: it ties each gate to a StateId and leaves
 * Name, GateType and Unit to the analog and digital subclasses. ToString returns Name, so each
 * subclass's Name also serves as its display text.
 */
using System;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
    public abstract class StatefulGate<TSignal> : Node, IStatefulGate where TSignal:ISignal
    {
        protected StatefulGate(Guid uniqueId, Guid parentId, StateId stateId, SimulationWorkspace ws)
            : base(uniqueId, parentId, ws)
        {
            StateId = stateId;
        }

        #region Implementation of IStatefulGate

        /// <summary>A unique state id within a schema. Used for hashing and comparing state within generic collections.</summary>
        public StateId StateId { get; }

        #endregion

        #region Implementation of IGate

        public abstract string Name { get; }
        public abstract GateType GateType { get; }
        public abstract Unit Unit { get; }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        
    }
}
