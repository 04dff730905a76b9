/*
 * Runs the logic diagram in response to the user editing canvas items, with no vehicle attached.
 * Construction puts every item and connection into simulation mode and writes each item's current
 * value into State. It then runs the simulator once and paints the resulting signals onto the
 * connections. Each ItemUpdated event repeats that cycle: stored timer and counter values are
 * reapplied, the changed item and all other inputs are written to State, Simulator.Run evaluates
 * it and UpdateCanvas redraws. Reset detaches the handlers.
 */
using Ralsavia.Model;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Workspaces.Simulation;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Logic
{
    public class InteractiveSimulation : Simulation
    {
        // Responsible for storing modified states of operators for output simulation
        private readonly Dictionary<Guid, Measure> _timeStates = new Dictionary<Guid, Measure>();

        internal InteractiveSimulation(Ralsavia.Model.Simulation.Simulator simulator, DesignerCanvas canvas) : base(simulator, canvas)
        {
            // Runs a full first evaluation, so the canvas shows computed signals as soon as the
            // simulation exists.
            Initialize();
        }

        public override void Reset()
        {
            base.Reset();
            _timeStates.Clear();

            // Unsubscribing stops the simulation: after this, item edits no longer reach State or
            // trigger Simulator.Run.
            foreach (var item in Canvas.GetAllUIItems())
            {
                item.ItemUpdated -= ItemUpdated;
            }
        }

        private void Initialize()
        {
            ResetTickSizesToZero();

            foreach (UIItem item in Canvas.GetAllUIItems())
            {
                switch (item)
                {
                    case UIInput uIInput:
                        UpdateInput(uIInput);
                        break;
                    case UIOperatorWithAnalogState analogItem:
                        // Calls the base handler directly, so at start-up time-simulatable
                        // operators are not toggled and are handled like any other analog
                        // operator.
                        base.UpdateAnalogState(analogItem);
                        break;
                    case UIOperatorWithDigitalState digitalItem:
                        UpdateDigitalState(digitalItem);
                        break;
                }

                item.SimulationMode = true;
                item.FaultSearchMode = false;
                item.ScenarioMode = false;
                item.TimeMode = false;
                item.ItemUpdated += ItemUpdated;
            }

            foreach (Connection connection in Canvas.GetAllConnections())
            {
                connection.SimulationMode = true;
                connection.FaultSearchMode = false;
            }

            Simulator.Run(State);
            UpdateCanvas();
        }

        private void ItemUpdated(object sender, EventArgs e)
        {
            // Special case for some operators
            SetTheStatesOfTimeSimulatableOperators();

            // The stored gate values are already reapplied at this point, so a toggle made now
            // overwrites only its own entry while other gates keep their last chosen value.
            switch (sender)
            {
                case UIInput uIInput:
                    UpdateInput(uIInput);
                    break;
                case UIOperatorWithAnalogState analogItem:
                    UpdateAnalogState(analogItem);
                    break;
                case UIOperatorWithDigitalState digitalItem:
                    UpdateDigitalState(digitalItem);
                    break;
            }

            // Always update the condition control states to default independently of which item that was changed
            foreach (UIInput item in Canvas.GetAllUIItems().OfType<UIInput>().Where(x => x != sender))
            {
                // The sender is skipped because the switch above already wrote it.
                UpdateInput(item);
            }

            Simulator.Run(State);
            UpdateCanvas();
        }

        private void UpdateCanvas()
        {
            foreach (Connection item in Canvas.GetAllConnections())
            {                
                var value = State.GetSignal(item.InterfaceConnection.UniqueId);
                // A signal of any other kind, or none, leaves the connection's look unchanged.
                switch (value)
                { 
                    case AnalogSignal analog:
                        UpdateAnalogConnection(item, analog);
                        break;
                    case DigitalSignal digital:
                        UpdateDigitalConnection(item, digital);
                        break;
                    default:
                        break;
                }
            }            
        }

        private void UpdateAnalogState(UIOperatorWithAnalogState op)
        {
            if (IsTimeSimulatableOperator(op))
            {
                // The operators requires different logical values to simulates it's behavior over time meaning high and low.
                UpdateTimeSimulatableOperator(op);
            }
            else
            {
                base.UpdateAnalogState(op);
            }
        }

        private void ResetTickSizesToZero()
        {
            _timeStates.Clear();

            // Without an "ms" unit the tick sizes keep their values, and only the stored states
            // are cleared.
            if (Simulator.Workspace.UnitSystem.TryGetUnit("ms", out var timeUnit))
            {
                foreach (var node in State.Schema.Nodes.OfType<ITimeSimulatable>())
                {
                    node.SimulationTickSize = timeUnit.Zero;
                }
            }
        }

        private bool IsTimeSimulatableOperator(UIOperatorWithAnalogState op) 
            => State.Schema.Nodes.FirstOrDefault(n => n.UniqueId.Equals(op.LanguageItem.UniqueId)) is ITimeSimulatable;

        private void UpdateTimeSimulatableOperator(UIOperatorWithAnalogState op)
        {            
            var timeBasedGate = Simulator.Workspace.GetSchematic<StatefulGate<AnalogSignal>>(op.LanguageItem.UniqueId);
            // If no gate is found for this id, nothing changes in State or _timeStates.
            if(timeBasedGate != null)
            {
                var inputValue = ((DigitalSignal)State.GetSignal((DigitalConnector)timeBasedGate.OutputConnectors[0])).Value;
                // The value toggles on the gate's current output: false picks the high value and
                // true picks the low value. Example: a Timer whose output is false gets One of its
                // unit; on the next edit, with the output now true, it gets Zero.
                var newTargetStateValue = !inputValue ? GetStateValueOfHighOutput(timeBasedGate) : GetStateValueOfLowOutput(timeBasedGate);
                State.SetState(timeBasedGate, newTargetStateValue, false);
                _timeStates[timeBasedGate.UniqueId] = newTargetStateValue;
            }
        }

        private Measure GetStateValueOfHighOutput(StatefulGate<AnalogSignal> timeBasedGate)
        {
            switch(timeBasedGate.GateType)
            {
                case GateType.Timer:
                case GateType.OnDelayTimer:
                    return timeBasedGate.Unit.One;
                case GateType.OffDelayTimer:                
                case GateType.PulseGenerator:
                    // This is minus one in the gate's unit, computed as Zero minus One.
                    return timeBasedGate.Unit.Zero - timeBasedGate.Unit.One;
                default:
                    // Any other gate type throws here and in GetStateValueOfLowOutput, so a new
                    // stateful gate type needs a case in both.
                    throw new Exception("The gate is missing support to determine high output");
            }            
        }

        private Measure GetStateValueOfLowOutput(StatefulGate<AnalogSignal> timeBasedGate)
        {
            switch (timeBasedGate.GateType)
            {
                case GateType.Timer:
                case GateType.OnDelayTimer:
                    return timeBasedGate.Unit.Zero;
                case GateType.PulseGenerator:
                    // A counter also has its output signal forced false directly in State.
                    State.SetSignal((DigitalConnector)timeBasedGate.OutputConnectors[0], false);
                    return timeBasedGate.Unit.Zero;
                case GateType.OffDelayTimer:                
                    return timeBasedGate.Unit.Zero;
                default:
                    throw new Exception("The gate is missing support to determine low output");
            }
        }

        private void SetTheStatesOfTimeSimulatableOperators()
        {
            foreach (var state in _timeStates)
            {
                State.SetState(Simulator.Workspace.GetSchematic<StatefulGate<AnalogSignal>>(state.Key), state.Value, false);
            }
        }
    }
}
