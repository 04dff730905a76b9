/*
 * Set-reset latch on digital signals in which Reset takes priority over Set. The gate type, and so
 * the Name, depends on the canBePersistent flag given at construction.
 */
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class SetReset : DigitalStatefulGate
    {
        public SetReset(System.Guid uniqueId, System.Guid parentId, StateId stateId, SimulationWorkspace ws,
            bool canBePersistent = false) :
            base(uniqueId, parentId, stateId, ws)
        {
            // A node without a Set or Reset input leaves that property null.
            Set = GetInputConnectors(ConnectorUsage.Set).Cast<DigitalConnector>().SingleOrDefault();
            Reset = GetInputConnectors(ConnectorUsage.Reset).Cast<DigitalConnector>().SingleOrDefault();
            Output = (DigitalConnector)OutputConnectors[0];
            GateType = canBePersistent ? GateType.SetResetWithPersistent : GateType.SetReset;
        }

        // Added here because GateType virtual on node.
        /// <inheritdoc />
        public override GateType GateType { get; }

        /// <inheritdoc />
        public override string Name => GateType.ToString();

        public DigitalConnector Set { get; }
        public DigitalConnector Reset { get; }
        public DigitalConnector Output { get; }

        /// <summary>
        /// The connector indexers read a connector's value in the given state, and on Output they
        /// also assign it. The bool returned is the new Output value.
        /// </summary>
        protected override bool UpdateState(DigitalSignal current, SchemaState state)
        {
            // A high Reset forces Output to false whatever Set is; for example, Set true and Reset
            // true give false.
            if (Reset[state]) return Output[state] = false;

            // set wins, otherwise stay with current value or default value false
            return Output[state] = Set[state] || state.SetSignal(Output, current?.Value ?? false);
        }
    }
}
