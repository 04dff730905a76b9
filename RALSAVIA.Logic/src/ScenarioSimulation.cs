/*
 * Enumerates every true/false assignment of the schematic's free digital inputs, unpaired internal
 * variable gets and stateful gates, runs the simulator once per assignment and yields the runs
 * whose outputs equal the values the user fixed. Canvas item events keep three dictionaries
 * current. Preset input signals and preset gate states are taken out of the free set and reapplied
 * at the start of every run. Desired outputs filter the results. Event subscription happens in the
 * constructor and is undone in Dispose. The variable lists are queries re-evaluated on every
 * access, so they follow the current presets.
 */
using Ralsavia.Model;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ixrano.RALSAVIA.Logic
{
    public class ScenarioSimulation : Simulation
    {
        /// <summary>
        /// Fixed signals keyed by the UniqueId of the connection leaving an input; an entry here
        /// drops that connection out of the enumerated variables and is applied to State before
        /// every run.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ISignal> _presetSignals = new ConcurrentDictionary<Guid, ISignal>();

        /// <summary>
        /// Fixed states keyed by gate UniqueId; entries are excluded from VariableStates and
        /// applied to State before every run.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ISignal> _presetStates = new ConcurrentDictionary<Guid, ISignal>();

        /// <summary>
        /// Required output values keyed by the UniqueId of the connection feeding each output; an
        /// empty map lets every scenario match.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ISignal> _desiredOutputs = new ConcurrentDictionary<Guid, ISignal>();

        public ScenarioSimulation(Simulator simulator, DesignerCanvas canvas) : base(simulator, canvas)
        {
            Initialize();
        }

        #region Initialization
        /// <summary>
        /// Subscribes to every canvas item's ItemUpdated so later user edits reach the three
        /// dictionaries, and switches items into scenario display mode.
        /// </summary>
        private void Initialize()
        {
            foreach (var item in Canvas.GetAllUIItems())
            {
                item.ItemUpdated += OnItemUpdated;
                item.SimulationMode = false;
                item.FaultSearchMode = false;
                item.ScenarioMode = true;
                item.TimeMode = false;
            }
            foreach (var connection in Canvas.GetAllConnections())
            {
                connection.SimulationMode = false;
                connection.FaultSearchMode = true;
            }
        }

        /// <summary>
        /// Detaches the handlers attached in Initialize so canvas items stop feeding this instance
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                foreach (var item in Canvas.GetAllUIItems())
                {
                    item.ItemUpdated -= OnItemUpdated;
                }
            }
        }
        #endregion

        #region Scenario information
        /// <summary>
        /// Counts 2 to the power of free inputs plus free stateful gates, so 3 inputs and 2 gates
        /// give 32; each property access re-runs both queries.
        /// </summary>
        public uint ScenarioCount => (uint)Math.Pow(2, VariableCount);

        public int VariableCount => (UniqueVariableInputs.Count() + UniqueVariableGets.Count() + VariableStates.Count());

        /// <summary>
        /// Digital connections whose source is an input that is neither preset here nor of
        /// InputType.Preset, reduced through ConnectionComparer; CreateScenario then drives all
        /// same-named inputs from each entry's bit.
        /// </summary>
        public IEnumerable<ISchematic> UniqueVariableInputs =>
            Schema.GetDeepSchematics<Connection<DigitalSignal>>().Where(
                connection => (connection.SourceNode is IInput input) &&
                              !_presetSignals.ContainsKey(connection.UniqueId) &&
                              input.InputType != InputType.InternalVariableGetSignal).Distinct(new ConnectionComparer());

        /// <summary>
        /// Unlike UniqueVariableInputs, this keeps Preset-type inputs and does not reduce
        /// duplicates, so CreateScenario can reach every input that shares a name with the one
        /// being set.
        /// </summary>
        public IEnumerable<ISchematic> AllVariableInputs =>
            Schema.GetDeepSchematics<Connection<DigitalSignal>>().Where(
                connection => (connection.SourceNode is IInput) &&
                              !_presetSignals.ContainsKey(connection.UniqueId));

        public IEnumerable<ISchematic> VariableStates =>
            Schema.GetDeepSchematics<DigitalStatefulGate>().Where(
                gate => !_presetStates.ContainsKey(gate.UniqueId));

        /// <summary>
        /// Internal variable set signals not listed in _presetStates; used to decide which gets are
        /// already driven by the schematic itself.
        /// </summary>
        public IEnumerable<InternalVariableSetSignal> InternalVariablesSet =>
            Schema.GetDeepSchematics<InternalVariableSetSignal>().Where(
                variable => !_presetStates.ContainsKey(variable.UniqueId));

        /// <summary>
        /// A get whose identifier has no matching set signal has no driver in the schematic, so its
        /// connection becomes another free variable to enumerate.
        /// </summary>
        public IEnumerable<ISchematic> UniqueVariableGets =>
            Schema.GetDeepSchematics<Connection<DigitalSignal>>().Where(
                variable =>
                (variable.SourceNode is InternalVariableGetSignal variableGetSignal) &&
                !_presetSignals.ContainsKey(variable.UniqueId) &&
                !(InternalVariablesSet.Any(variableSetSignal => variableSetSignal.SignalIdentifier == variableGetSignal.SignalIdentifier)));

        /// <summary>
        /// True only when every analog input connection has a preset value, because the enumeration
        /// can only assign true or false; a schema with no analog inputs is always executable.
        /// </summary>
        public bool IsExecutable =>
            Schema.GetDeepSchematics<Connection<AnalogSignal>>().Where(
                x => x.SourceNode is IInput && x.SourceNode.OutputConnectors.First().SignalType == SignalType.Analogue).All(
                x => _presetSignals.ContainsKey(x.UniqueId));

        /// <summary>
        /// Lazily builds the variable list once per enumeration and tries every bit pattern,
        /// yielding only scenarios that satisfy _desiredOutputs; State is reset and reused for each
        /// run, and each yielded Scenario comes from ToScenario.
        /// </summary>
        public IEnumerable<Scenario> GetScenarios()
        {
            if (!IsExecutable)
            {
                // With any unset analog input, nothing at all is yielded.
                yield break;
            }

            var variables = UniqueVariableInputs.Concat(UniqueVariableGets).Concat(VariableStates).ToList();
            // One run per combination: with 4 variables, n goes from 0 to 15.
            var runs = (uint)Math.Pow(2, variables.Count);

            for (uint n = 0; n < runs; n++)
            {
                var scenario = CreateScenario(n, variables);
                if (IsMatch(scenario))
                {
                    yield return scenario;
                }
            }
        }

        /// <summary>
        /// Bit i of n sets variables[i]: with three variables and n = 5 (binary 101), the first and
        /// third are true and the second is false.
        /// </summary>
        private Scenario CreateScenario(uint n, List<ISchematic> variables)
        {
            uint mask = 1u;

            // Restores the presets first so values from the previous run do not carry into this
            // one.
            State.Reset(_presetSignals.Values, _presetStates.Values);

            foreach (var variable in variables)
            {
                bool value = ((mask & n) > 0);

                if (variable is Connection<DigitalSignal> connection)
                {
                    // Connections from internal variable gets also land here; their source is not
                    // an IInput, so the name matching below skips them and only their own signal
                    // is set.
                    State.SetSignal(connection.Source as DigitalConnector, value);

                    // Connect all digital input with the same name as the connection
                    foreach (var input in AllVariableInputs.ToList())
                    {
                        // Compares the names of the two input nodes and excludes the variable
                        // itself, which was set just above.
                        if (input is Connection<DigitalSignal> inputConnection &&
                            inputConnection.SourceNode is IInput inputA &&
                            connection.SourceNode is IInput inputB &&
                            !input.Equals(variable) &&
                            inputA.Name.Equals(inputB.Name))
                        {
                            State.SetSignal(inputConnection.Source as DigitalConnector, value);
                        }
                    }
                }
                else if (variable is DigitalStatefulGate gate)
                {
                    State.SetState(gate, value, false);
                }

                // Moves to the next bit of n for the next variable, so the order of the variables
                // list fixes which bit drives which schematic.
                mask <<= 1;
            }

            // The simulator runs only after every variable is assigned, so ToScenario captures the
            // results for this one combination.
            Simulator.Run(State);
            return State.ToScenario();
        }

        /// <summary>
        /// Every desired output must equal the run's signal under the same connection key; with no
        /// desired outputs, All returns true.
        /// </summary>
        private bool IsMatch(Scenario scenario) =>
            _desiredOutputs.All(output => scenario.Signals[output.Key].Equals(output.Value));
        #endregion

        #region Event handling
        /// <summary>
        /// Dispatches on the sender's UI type; other item types are ignored.
        /// </summary>
        private void OnItemUpdated(object sender, EventArgs e)
        {
            switch (sender)
            {
                case UIInput item:
                    OnItemUpdated(item);
                    return;

                case UIOutput item:
                    OnItemUpdated(item);
                    return;

                case UIOperatorWithDigitalState item:
                    OnItemUpdated(item);
                    return;

                default:
                    return;
            }
        }

        private void OnItemUpdated(UIInput item)
        {
            // Looks up the model schematic behind the UI item by its language item's UniqueId and
            // branches on analog versus digital.
            var schematic = Schema.Workspace.GetSchematic(item.LanguageItem.UniqueId);
            switch (schematic)
            {
                case AnalogInput input:
                    UpdateAnalogInput(item, input);
                    return;
                case DigitalInput input:
                    UpdateDigitalInput(item, input);
                    return;
                default:
                    return;
            }
        }

        private void OnItemUpdated(UIOutput item)
        {
            if (Schema.Workspace.GetSchematic(item.LanguageItem.UniqueId) is DigitalOutput output)
            {
                UpdateDigitalOutput(item, output);
            }
        }

        private void OnItemUpdated(UIOperatorWithDigitalState item)
        {
            if (Schema.Workspace.GetSchematic(item.LanguageItem.UniqueId) is DigitalStatefulGate gate)
            {
                UpdateDigitalState(item, gate);
            }
        }

        private void UpdateAnalogInput(UIInput item, AnalogInput input)
        {
            var signalKey = input.Output.Connection.UniqueId;
            // A Measure on the first output connector becomes a preset; any other state removes
            // the preset, which leaves this analog input unset so IsExecutable turns false.
            if (item.OutputConnectors[0].AnalogState is Measure analog)
            {
                _presetSignals[signalKey] = input.Output.CreateSignal(analog, null);
            }
            else
            {
                _presetSignals.TryRemove(signalKey, out _);
            }
        }

        private void UpdateDigitalInput(UIInput item, DigitalInput input)
        {
            var signalKey = input.Output.Connection.UniqueId;
            // Active and NotActive fix the input to true or false; SetState removes the preset so
            // the input is enumerated again; any other state leaves the map unchanged.
            switch (item.EvaluationState)
            {
                case EvaluationState.Active:
                    {
                        _presetSignals[signalKey] = input.Output.CreateSignal(true);
                        return;
                    }
                case EvaluationState.NotActive:
                    {
                        _presetSignals[signalKey] = input.Output.CreateSignal(false);
                        return;
                    }
                case EvaluationState.SetState:
                    {
                        _presetSignals.TryRemove(signalKey, out _);
                        return;
                    }
                default:
                    return;
            }
        }

        private void UpdateDigitalState(UIOperatorWithDigitalState item, DigitalStatefulGate gate)
        {
            // Same three-way rule as for digital inputs, applied to the gate's state and keyed by
            // the gate's UniqueId.
            switch (item.EvaluationStateForOperator)
            {
                case EvaluationState.Active:
                    {
                        _presetStates[gate.UniqueId] = gate.CreateSignal(true, null, false);
                        return;
                    }
                case EvaluationState.NotActive:
                    {
                        _presetStates[gate.UniqueId] = gate.CreateSignal(false, null, false);
                        return;
                    }
                case EvaluationState.SetState:
                    {
                        _presetStates.TryRemove(gate.UniqueId, out _);
                        return;
                    }
                default:
                    return;
            }
        }

        private void UpdateDigitalOutput(UIOutput item, DigitalOutput output)
        {
            // Keyed by the connection into the output, which is the key IsMatch looks up in
            // Scenario.Signals.
            var outputConnectionUniqueId = output.Input.Connection.UniqueId;
            // Active or NotActive make that value a requirement; SetState drops the requirement so
            // any value matches.
            switch (item.EvaluationState)
            {
                case EvaluationState.Active:
                    {
                        _desiredOutputs[outputConnectionUniqueId] = output.Input.CreateSignal(true);
                        return;
                    }
                case EvaluationState.NotActive:
                    {
                        _desiredOutputs[outputConnectionUniqueId] = output.Input.CreateSignal(false);
                        return;
                    }
                case EvaluationState.SetState:
                    {
                        _desiredOutputs.TryRemove(outputConnectionUniqueId, out _);
                        return;
                    }
                default:
                    return;
            }
        }
        #endregion
    }
}
