/*
 * Holds a snapshot of one schema's simulation output: signals keyed by connection id and states
 * keyed by stateful gate id.
 */
using Ralsavia.Model.Schematics;
using System.Collections.Generic;

namespace Ralsavia.Model.Simulation
{
    public class Scenario
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create scenarios.
        /// </summary>
        internal Scenario(IReadOnlyDictionary<System.Guid, ISignal> signals, IReadOnlyDictionary<System.Guid, ISignal> states)
        {
            Signals = signals;
            States = states;
        }
        public IReadOnlyDictionary<System.Guid, ISignal> Signals { get; }
        public IReadOnlyDictionary<System.Guid, ISignal> States { get; }
    }
}
