/*
 * Runs the simulation of each schema in a simulation workspace on a background task at a fixed
 * period. Callers queue input changes with UpdateInput, and the loop applies them between passes.
 * Each pass runs every schema state, and when any state is active it publishes a fresh dictionary
 * of scenarios keyed by schema id. GetInput, GetState and the state listings read only the last
 * published dictionary, so they return nothing until a pass has had activity. Dispose cancels the
 * loop and waits for it to end.
 */
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ralsavia.Model.Simulation
{
    public class SchemaEmulator : Simulator, IDisposable
    {
        #region Belongings
        /// <summary>
        /// Maps each node found by GetDeepSchematics under a workspace schema to that schema; it is
        /// filled once in the constructor.
        /// </summary>
        private readonly Dictionary<Schematics.INode, Schematics.Simulation.Schema> _schemas = new Dictionary<Schematics.INode, Schematics.Simulation.Schema>();
        /// <summary>
        /// Holds the last published snapshot, which the loop thread swaps whole. Readers copy the
        /// reference, so they never see a partly built dictionary.
        /// </summary>
        private IReadOnlyDictionary<Guid, Scenario> _scenarios;
        private readonly CancellationTokenSource _source = new CancellationTokenSource();
        private bool disposed = false;
        private Task _timer;
        /// <summary>
        /// Pending input writes, enqueued on caller threads and run only on the loop thread.
        /// </summary>
        private ConcurrentQueue<Action> _updates = new ConcurrentQueue<Action>();
        /// <summary>
        /// Delay between passes in milliseconds, 10 until StartSimulation replaces it.
        /// </summary>
        private int _period = 10;
        #endregion
        #region Constructors
        public SchemaEmulator(Simulation.SimulationWorkspace workspace) : base(workspace)
        {
            foreach (var schema in workspace.Schemas.Cast<Schematics.Simulation.Schema>())
            {
                // A node reached from two schemas makes Dictionary.Add throw ArgumentException, so
                // each node must belong to exactly one schema.
                foreach (var schematic in schema.GetDeepSchematics<Schematics.INode>())
                {
                    _schemas.Add(schematic, schema);
                }
            }
        }
        #endregion
        #region Idisposable Implementation
        public void Dispose()
        {
            Dispose(true);
        } 
        /// <summary>
        /// Only the disposing path acts, and only once. Wait blocks until OnTimer returns, which it
        /// does on cancellation because that exception is caught inside it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!disposed)
                {
                    disposed = true;
                    _source.Cancel();
                    if (_timer != null)
                    {
                        _timer.Wait();
                    }
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The write is deferred and runs at the start of the next loop pass. An id absent from the
        /// workspace throws ArgumentException, and a schema without an entry in _states throws
        /// KeyNotFoundException.
        /// </summary>
        public void UpdateInput(Guid id, Measure value)
        {
            var input = Workspace.GetSchematic<AnalogInput>(id);
            if (input == null) throw new ArgumentException("Unknown input");
            var schema = _schemas[input];
            var state = _states[schema];
            _updates.Enqueue(() => state.SetSignal(input.Output as AnalogConnector, value));
        }

        public void UpdateInput(Guid id, bool value)
        {
            var input = Workspace.GetSchematic<DigitalInput>(id);
            if (input == null) throw new ArgumentException("Unknown input");
            var schema = _schemas[input];
            var state = _states[schema];
            _updates.Enqueue(() => state.SetSignal(input.Output as DigitalConnector, value));
        }

        /// <summary>
        /// Reads the field once into a local, so the null check and the returned value refer to the
        /// same snapshot.
        /// </summary>
        public bool GetScenarios(out IReadOnlyDictionary<Guid, Scenario> scenarios)
        {
            var se = _scenarios;
            if (se != null)
            {
                scenarios = se;
                return true;
            }
            scenarios = null;
            return false;
        }

        public ISignal GetInput(Guid id)
        {
            var input = Workspace.GetSchematic<Schematics.IInput>(id);
            if (input == null)
            {
                return null;
            }
            var schema = _schemas[input];
            if (GetScenarios(out var scenarios))
            {
                // Input signals are stored under the id of the connection on the input's first
                // output connector, not under the input's own id.
                return scenarios[schema.UniqueId].Signals[input.OutputConnectors[0].Connection.UniqueId];
            }

            return null;
        }

        public ISignal GetState(Guid id)
        {
            var stateFullGate = Workspace.GetSchematic<Schematics.IStatefulGate>(id);
            if (stateFullGate == null)
            {
                return null;
            }
            var schema = _schemas[stateFullGate];
            if (GetScenarios(out var scenarios))
            {
                return scenarios[schema.UniqueId].States[id];
            }

            return null;
        }

        public IEnumerable<DigitalSignal> GetDigitalStates(Guid schemaId)
        {

            var schema = Workspace.GetSchematic<Schematics.Simulation.Schema>(schemaId);
            if (schema != null)
            {
                var state = _states[schema];
                if (GetScenarios(out var scenarios))
                {
                    return scenarios[schema.UniqueId].States.Values.OfType<DigitalSignal>();
                }
            }

            return Enumerable.Empty<DigitalSignal>();
        }

        public IEnumerable<AnalogSignal> GetAnalogStates(Guid schemaId)
        {

            var schema = Workspace.GetSchematic<Schematics.Simulation.Schema>(schemaId);
            if (schema != null)
            {
                var state = _states[schema];
                if (GetScenarios(out var scenarios))
                {
                    return scenarios[schema.UniqueId].States.Values.OfType<AnalogSignal>();
                }
            }

            return Enumerable.Empty<AnalogSignal>();
        }

        /// <summary>
        /// Only the first call starts the loop; later calls, even with a different period, change
        /// nothing.
        /// </summary>
        public void StartSimulation(int period)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(SchemaEmulator));
            }

            if(_timer == null)
            {
                Interlocked.Exchange(ref _period, period);
                _timer = Task.Factory.StartNew(OnTimer);
            }
        }

        private void OnTimer()
        {
            try
            {
                while (true)
                {
                    _source.Token.ThrowIfCancellationRequested();

                    // Counts the queue first, so updates enqueued while draining wait for the next
                    // pass instead of prolonging this one.
                    var noUpdates = _updates.Count;
                    for (var i = 0; i < noUpdates; i++)
                    {
                        if (_updates.TryDequeue(out var update))
                        {
                            update();
                        }
                    }

                    // IsActive is cleared before each Run, so afterwards it reflects only this
                    // pass.
                    foreach (var v in _states.Values)
                    {
                        v.IsActive = false;
                        Run(v, _source.Token);
                    }

                    // Publishing is skipped on passes where no state became active, so readers
                    // keep the previous snapshot.
                    if (_states.Any(x => x.Value.IsActive))
                    {
                        Interlocked.Exchange(ref _scenarios, _states.ToDictionary(x => x.Key.UniqueId, x => x.Value.ToScenario()));
                    }

                    // Waiting on the token throws OperationCanceledException once Dispose cancels,
                    // which ends the loop without waiting out the period.
                    Task.Delay(_period).Wait(_source.Token);
                }
            }
            catch (OperationCanceledException)
            {
                //Just close off
            }
            catch (Exception ex)
            {
                // Any other failure ends the loop for good and is only traced. StartSimulation
                // will not start the loop again because _timer stays set.
                Trace.TraceError("Simulation loop stopped: " + ex);
            }
        }
        #endregion
    }
}
