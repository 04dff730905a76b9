using System;
using System.Collections.Generic;

namespace Ralsavia.Model.Simulation
{
    /// <summary>A scenario taken at a point in time of a time simulation</summary>
    public class TimeScenario : Scenario
    {
        internal TimeScenario(IReadOnlyDictionary<Guid, ISignal> signals, IReadOnlyDictionary<Guid, ISignal> states, TimeSpan time, int tick)
            : base(signals, states)
        {
            Time = time;
            Tick = tick;
        }

        /// <summary>Time into the simulation</summary>
        public TimeSpan Time { get; }

        /// <summary>Position of this scenario in its list of scenarios</summary>
        public int Tick { get; set; }
    }
}
