/*
 * Timer gates that keep the remaining time as analog state and count it down by SimulationTickSize
 * on each update. The base Timer drives Output while the input is high and time remains, and it
 * reloads Time on a rising input flank. OnDelayTimer and OffDelayTimer override UpdateState with
 * their own output rules but share NextState. When no unit is given, the constructor looks up "ms"
 * in the workspace unit system.
 */
using System;
using System.Linq;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.Units;

using ObvaviaGraph = Obvavia.Graph;

namespace Ralsavia.Model.Schematics.Simulation
{
    public class Timer : AnalogStatefulGate, ITimeSimulatable
    {
        public Timer(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws) :
            base(uniqueId, parentId, stateId, unit ?? (ws.UnitSystem.TryGetUnit("ms", out var unit_) ? unit_ : null), ws)
        {
            Input = GetInputConnectors(ConnectorUsage.Implied).Cast<DigitalConnector>().SingleOrDefault();
            Time = GetInputConnectors(ConnectorUsage.Time).Cast<AnalogConnector>().SingleOrDefault();
            Output = (DigitalConnector)OutputConnectors[0];
        }

        /// <inheritdoc />
        public override GateType GateType => GateType.Timer;

        /// <inheritdoc />
        public override string Name => GateType.ToString();

        public DigitalConnector Input { get; }
        public AnalogConnector Time { get; }
        public DigitalConnector Output { get; }

        /// <inheritdoc />
        public Measure SimulationTickSize { get; set; }


        protected override void UpdateState(SchemaState state)
        {
            DigitalSignal input = state.GetSignal<DigitalSignal>(Input);
            AnalogSignal current = state.GetState<AnalogSignal>(this);

            if (current == null)
            {
                // First pass, create signal state

                state.SetSignal(Output, false);
                state.SetSignal(Output, input);
                // The state starts at the full Time, converted to the timer's unit, when the input
                // is high, and at zero otherwise.
                state.SetState(this, input ? state.GetSignal<AnalogSignal>(Time).Value[Unit] : Unit.Zero, false);
            }
            else
            {
                // A rising input flank reloads the full Time; otherwise the remaining time counts
                // down by one tick.
                var next = input.Flank > 0
                    ? state.GetSignal<AnalogSignal>(Time).Value[Unit]
                    : NextState(current);

                // Output is high only while the input is high and time remains. For example, with
                // Time 500 ms and a 100 ms tick, the flank update gives 500, the next four give
                // 400 down to 100, and the fifth reaches 0, so Output drops.
                state.SetSignal(Output, input && next.Value > Unit.Zero);
                state.SetState(this, next, false);
            }
        }

        /// <summary>
        /// Subtracts one tick in the timer's unit and clamps the result at zero; for example, 150
        /// ms left with a 100 ms tick gives 50, and the next tick gives 0 rather than -50.
        /// </summary>
        protected Measure NextState(Measure current)
        {
            // With no tick size set, the remaining time never decreases.
            if (SimulationTickSize != null)
            {
                var next = current[Unit] - SimulationTickSize[Unit];
                if (next > Unit.Zero) return next;
                return Unit.Zero;
            }
            else return current[Unit];
        }

        #region ITimeSimulatable Implementation

        /// <inheritdoc />
        public bool RunsInfinitely => false;
        /// <inheritdoc />
        public void Reset(SchemaState state)
        {
        }
        /// <inheritdoc />
        public bool OutputFlanked(SchemaState state) => state.GetSignal<DigitalSignal>(Output).Flank != 0;
        #endregion
    }

    public class OnDelayTimer : Timer
    {
        public OnDelayTimer(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws) :
            base(uniqueId, parentId, stateId, unit, ws)
        {
        }

        public override GateType GateType => GateType.OnDelayTimer;

        protected override void UpdateState(SchemaState state)
        {
            DigitalSignal input = state.GetSignal<DigitalSignal>(Input);
            AnalogSignal current = state.GetState<AnalogSignal>(this);

            if (current == null)
            {
                // First pass, create signal state

                state.SetSignal(Output, true);
                state.SetSignal(Output, false);
                // Unlike the base timer, Time is stored as given, without conversion to Unit.
                state.SetState(this, input ? state.GetSignal<AnalogSignal>(Time) : Unit.Zero, false);
            }
            else
            {
                var next = input.Flank > 0
                    ? state.GetSignal<AnalogSignal>(Time)
                    : NextState(current);
                
                // A remaining time equal to int.MaxValue is replaced by zero in the same unit.
                if (next.Value == int.MaxValue)
                    next = next.Unit.Zero;
                
                var output = state.GetSignal<DigitalSignal>(Output);

                // When Output has no signal yet, it is written false and nothing else changes on
                // Output.
                if (output == null)
                {
                    state.SetSignal(Output, false);
                }
                else
                {
                    // When the count is at zero and the stored state's Flank is negative, Output
                    // takes the input value. Otherwise the previous Output is kept, ANDed with the
                    // input, so a low input always clears it.
                    if ((next.Value == Unit.Zero) && (current.Flank < 0))
                        output = input;

                    state.SetSignal(Output, input && output.Value);
                }
                
                state.SetState(this, next, false);
            }
        }
    }

    public class OffDelayTimer : Timer
    {
        public OffDelayTimer(Guid uniqueId, Guid parentId, StateId stateId, Unit unit, SimulationWorkspace ws) :
            base(uniqueId, parentId, stateId, unit, ws)
        {
        }

        /// <inheritdoc />
        public override GateType GateType => GateType.OffDelayTimer;

        protected override void UpdateState(SchemaState state)
        {
            DigitalSignal input = state.GetSignal<DigitalSignal>(Input);
            AnalogSignal current = state.GetState<AnalogSignal>(this); 
            if (current == null)
            {
                // First pass, create signal state

                state.SetSignal(Output, false);
                // Output starts high if the input is high or Time is positive.
                state.SetSignal(Output, input || state.GetSignal<AnalogSignal>(Time).Value.Value > 0);

                // The state starts at zero while the input is high and at the full Time while it
                // is low.
                state.SetState(this, input ? Unit.Zero : state.GetSignal<AnalogSignal>(Time), false);
            }
            else
            {
                // A falling input flank reloads Time, which starts the off delay; otherwise the
                // count goes down by one tick.
                var next = input.Flank < 0
                    ? state.GetSignal<AnalogSignal>(Time)
                    : NextState(current);
                
                if (next.Value == int.MaxValue)
                    next = next.Unit.Zero;

                // Output stays high while the input is high or time remains. For example, with
                // Time 300 ms and a 100 ms tick, after the falling flank the count runs 300, 200,
                // 100, 0, so Output drops on the third update after the flank.
                state.SetSignal(Output, input || next.Value > 0);
                state.SetState(this, next, false);
            }
        }
    }
}
