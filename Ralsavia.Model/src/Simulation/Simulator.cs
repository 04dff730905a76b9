/*
 * Runs a simulation pass over a top-level schema by walking its SimulationTrace and calling Update
 * on each node with that schema's SchemaState. One state and one trace are created up front for
 * each schema with no parent, so GetState and Run throw KeyNotFoundException for child schemas.
 * During the pass, outputs of persistent toggle, set-reset and sample-and-hold nodes are saved to
 * a snapshot, and each internal-variable set node pushes its input value to the matching get
 * nodes. When the trace holds both get and set nodes, the state is restored from the snapshot and
 * the trace is walked again without the persistent nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Node = Ralsavia.Model.Schematics.Simulation.Node;
using Schema = Ralsavia.Model.Schematics.Simulation.Schema;

namespace Ralsavia.Model.Simulation
{
    public class Simulator
    {
        protected readonly Dictionary<Schema, SchemaState> _states;
        private readonly Dictionary<Schema, SimulationTrace> _traces;

        public Simulator(SimulationWorkspace workspace)
        {
            Workspace = workspace;
            _states = Workspace.Schemas
                               .Cast <Schema >()
                               .Where(x => x.Parent == null)
                               .ToDictionary(x => x, x => new SchemaState(x));
            _traces = Workspace.Schemas
                               .Cast<Schema>()
                               .Where(x => x.Parent == null)
                               .ToDictionary(x => x, x => new SimulationTrace(x));
        }

        public SimulationWorkspace Workspace { get; }

        public SchemaState GetState(Schema schema)
        {
            return _states[schema];
        }

        public void Run(SchemaState state)
        {
            Run(state, CancellationToken.None);
        }

        public void Run(SchemaState state, CancellationToken token)
        {
            SimulationTrace trace = _traces[state.Schema];
            // Snapshot taken before any update; during the loop it collects the outputs of
            // persistent nodes and later seeds the second pass.
            SchemaState memory = new SchemaState(state);

            //collect information on internal variable connectors
            var internalVariableGets = trace
                                       .Where(x => x.Node is InternalVariableGetSignal)
                                       .ToList()
                                       .ConvertAll(x => (InternalVariableGetSignal) x.Node);
            var internalVariableSets = trace
                                       .Where(x => x.Node is InternalVariableSetSignal)
                                       .ToList()
                                       .ConvertAll(x => (InternalVariableSetSignal) x.Node);

            foreach (var info in trace)
            {
                token.ThrowIfCancellationRequested();
                
                info.Node.Update(state, info.Order);

                // Saves the signal on the node's first output connector just after the node
                // updated, so the second pass sees the value computed in this pass without running
                // the node again.
                if (CheckForPeristentOperators(info.Node))
                {
                    //remember current state of "with persistent" gates
                    ISignal currentValue = state.GetSignal(info.Node.OutputConnectors[0]);
                    memory.SetSignal(currentValue);
                }

                if (info.Node is InternalVariableSetSignal setSignal)
                {
                    //update internal variable gets that correspond to this set
                    UpdateGetSignals(internalVariableGets, setSignal, state);
                }
            }

            //if any internal variable sets were changed, we need
            //to re-evaluate the schemata from the start:
            if (internalVariableGets.Count > 0 && internalVariableSets.Count > 0)
            {
                // The second pass runs whenever the trace has at least one get node and one set
                // node, not only when a value changed. Restoring from the snapshot drops signals
                // written by non-persistent nodes in the first pass while keeping the persistent
                // outputs, and the get nodes keep the SignalValue assigned to them in the first
                // pass.
                state.Reset(memory.Signals, memory.States);

                foreach (VisitInfo info in trace)
                {
                    token.ThrowIfCancellationRequested();
                    // Persistent nodes are skipped here; their outputs come from the snapshot
                    // restored above.
                    if (!CheckForPeristentOperators(info.Node))
                    {
                        info.Node.Update(state, info.Order);
                    }
                }
            }
        }

        private void UpdateGetSignals(List<InternalVariableGetSignal> internalVariableGetSignals,
                                      InternalVariableSetSignal internalVariableSet,
                                      SchemaState state)
        {
            //first get all internal variable getters that belong to the same variable
            var gets = internalVariableGetSignals.Where(x => x.SignalIdentifier == internalVariableSet.SignalIdentifier);

            // The set node's input is read as a digital signal, and the bool cast rethrows any
            // Error on it. Every get node sharing the set node's SignalIdentifier receives the
            // value; for example, two such gets and one set both end up with the set's input.
            DigitalSignal signalToCopy = state.GetSignal(internalVariableSet.Input as DigitalConnector);
            foreach (InternalVariableGetSignal internalVariableGetSignal in gets)
            {
                internalVariableGetSignal.SignalValue = (bool) signalToCopy;
            }
        }

        /// <summary>
        /// True for toggles and set-resets of the with-persistent gate types and for every
        /// AnalogSampleAndHold node.
        /// </summary>
        public bool CheckForPeristentOperators(Node node)
        {
            if ((node is Toggle t && t.GateType == GateType.ToggleWithPersistent)
                || (node is SetReset sr && sr.GateType == GateType.SetResetWithPersistent)
                || (node is AnalogSampleAndHold))
            {
                return true;
            }
            return false;
        }
    }
}
