/*
 * Emits a repeating digital pulse whose interval comes from an analog time input. The time left
 * until the next pulse is the gate's per-schema state, counted down by SimulationTickSize on each
 * update; at zero or below, the output goes high and the interval is added back. Intervals under
 * ShortestPulseIntervalInMs are raised to that minimum, Reset restarts the countdown, and
 * OutputFlanked reports whether the output changed in the step.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.Units;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class PulseGenerator : AnalogStatefulGate, ITimeSimulatable
    {
        /// <summary>
        /// When no unit is passed, the out argument reuses the unit parameter to hold the unit
        /// system's "ms" unit, and the gate is left without a unit if that lookup fails.
        /// </summary>
        public PulseGenerator(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws)
            : base(uniqueId, parentId, stateId, 
                unit ?? (ws.UnitSystem.TryGetUnit("ms", out unit) ? unit : null), 
                ws)
        {
            ws.UnitSystem.TryGetUnit("ms", out _msUnit);

            Input = GetInputConnectors(ConnectorUsage.Time).Cast<AnalogConnector>().SingleOrDefault();
            Output = (DigitalConnector) OutputConnectors[0];
        }

        /// <summary>The input connector</summary>
        public AnalogConnector Input { get; }

        /// <summary>The output connector</summary>
        public DigitalConnector Output { get; }

        #region Overrides of AnalogStatefulGate

        public override GateType GateType => GateType.PulseGenerator;

        #endregion

        #region Overrides of Gate

        public override string Name => GateType.ToString();

        #endregion

        /// <summary>
        /// Only relevant in a simulation context, unknown otherwise.
        /// </summary>
        public Measure SimulationTickSize { get; set; }

        #region Overrides of StatefulGate<AnalogDataValue>

        protected override void UpdateState(SchemaState state)
        {
            var input = state.GetSignal(Input);

            // The clamp compares the input, taken in the gate's Unit, against 1000: an input of
            // 200 becomes a 1000 interval, while 5000 is used as is.
            var pulseDuration = input.Value[Unit].Value < ShortestPulseIntervalInMs
                ? new Measure(Unit, ShortestPulseIntervalInMs)
                : input;

            var prevState = state.GetState(this);
            // A previous state flagged as polled, combined with an input below 1000 ms, throws
            // HighPulseException; the check is skipped when the unit system has no ms unit.
            if (prevState != null && prevState.Polled && _msUnit != null && input.Value[_msUnit].Value < ShortestPulseIntervalInMs)
            {
                throw new HighPulseException();
            }

            // On the first update the output is set high and then low in the same step, and the
            // countdown starts at the full interval.
            if (prevState == null)
            {
                state.SetSignal(Output, true);
                state.SetSignal(Output, false);
                state.SetState(this, pulseDuration, polled: false);
                return;
            }

            var nextState = NextState(prevState);
            // Example with a 1000 interval and ticks of 300: the state runs 1000, 700, 400, 100,
            // then -200, which sets the output high and stores 800. With ticks of 1500 the state
            // drops to -500, below -PulsePeriodInMs, so the output is also pulled low in that same
            // step.
            if (nextState.Value <= 0)
            {
                state.SetSignal(Output, true);
                if (nextState.Value < -PulsePeriodInMs)
                {
                    state.SetSignal(Output, false);
                }

                nextState += pulseDuration;
                state.SetState(this, nextState, polled: false);
            }
            else
            {
                state.SetSignal(Output, false);
                state.SetState(this, nextState, polled: false);
            }
        }

        protected Measure NextState(Measure current)
        {
            // Without a tick size the state is returned unchanged, so the countdown never
            // advances.
            if (SimulationTickSize != null)
            {
                return current[Unit] - SimulationTickSize[Unit];
            }
            return current[Unit];
        }

        public void Reset(SchemaState state)
        {
            var input = state.GetSignal(Input);

            // Ensure at least one simulation step of a high output - can be detected by client without polling
            var pulseDuration = input.Value[Unit].Value < ShortestPulseIntervalInMs
                ? new Measure(Unit, ShortestPulseIntervalInMs)
                : (Measure) input;
            
            state.SetState(this, pulseDuration, polled: false);
            state.SetSignal(Output, false);
        }

        public bool OutputFlanked(SchemaState state)
        {
            var output = state.GetSignal(Output);
            return output.Flank != 0;
        }

        #endregion

        /// <summary>
        /// By simulating one tick the pulse is visible to the caller of the simulate method.
        /// </summary>
        public static readonly int ShortestPulseIntervalInMs = 1000;

        public static readonly int PulsePeriodInMs = 10;
        private Unit _msUnit;

        #region Implementation of ITimeSimulatable

        public bool RunsInfinitely => true;

        #endregion
    }
}
