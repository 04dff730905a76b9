/*
 * Precomputes a time-based run of a schematic as a timeline of scenarios, then plays that timeline
 * back on the design canvas. Edits to canvas inputs and stateful gates arrive through ItemUpdated
 * and are stored as preset signals and states keyed by unique id, and every such edit drops the
 * simulation back to NotRunning. ResetTimer must be called next. It replays the schema from the
 * presets in TickSize steps, refines interesting ticks in SubTickSize steps and hands the
 * resulting scenarios to a ScenarioTimer. Start, stop, speed, tick and event jumps then act on
 * that timer, and each timer tick is drawn through the canvas dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ralsavia.Model;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Obvavia.Graph;
using IConnection = Ralsavia.Model.Schematics.IConnection;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;

namespace Ixrano.RALSAVIA.Logic
{
	/// <summary>
	/// Keeps two timelines: every tick for playback, and only the ticks with events for jumping.
	/// </summary>
	public class TimeSimulation : Simulation
	{
		/// <summary>
		/// Preset input values keyed by the UniqueId of the connection leaving an input. An entry
		/// is removed when the input goes back to SetState, which makes IsExecutable false until it
		/// is set again.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, ISignal> _presetSignals = new ConcurrentDictionary<Guid, ISignal>();
		/// <summary>
		/// Preset gate states keyed by the gate's UniqueId; IsExecutable requires an entry for
		/// every DigitalStatefulGate.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, ISignal> _presetStates = new ConcurrentDictionary<Guid, ISignal>();
		/// <summary>
		/// Built once with ToList, so tick-size changes and flank checks always reach the same item
		/// instances.
		/// </summary>
		private readonly IEnumerable<ITimeSimulatable> _timeSimulatableItems;

		/// <summary>
		/// Holds only the first scenario, the last scenario and scenarios with a flank;
		/// MoveToNextEvent and MoveToPreviousEvent search this list. It stays null until
		/// CalculateScenarios gets past the IsExecutable check.
		/// </summary>
		private List<TimeScenario> _eventfulScenarios;
		private List<TimeScenario> _allTickScenarios;
		private ScenarioTimer? _timer;
		/// <summary>
		/// One source serves the whole object's lifetime. Its token goes to every ShowScenario call
		/// and is cancelled only in Dispose.
		/// </summary>
		private readonly CancellationTokenSource _scenarioTimerCancellationTokenSource;

		public TimeSimulation(Simulator simulator, DesignerCanvas canvas, Measure tickSize, Measure subTickSize) : base(simulator, canvas)
		{
			TickSize = tickSize;
			SubTickSize = subTickSize;
			_scenarioTimerCancellationTokenSource = new CancellationTokenSource();

			_timeSimulatableItems = Schema.GetDeepSchematics<ITimeSimulatable>().ToList();

			// Runs after TickSize and the item list are set, because it pushes TickSize to those
			// items.
			Initialize();
		}

		private void Initialize()
		{
			SetSimulationTickSizeOnSchemaItems(TickSize); // Only need to set the TickSize once, since we always use the TickSize in a time simulation
			foreach (var item in Canvas.GetAllUIItems())
			{
				// Every canvas item edit is routed to OnItemUpdated; Dispose removes these
				// handlers again.
				item.ItemUpdated += OnItemUpdated;
				item.SimulationMode = false;
				item.FaultSearchMode = false;
				item.ScenarioMode = false;
				item.TimeMode = true;
			}
		}

		/// <summary>
		/// Indicates whether the simulation needs a maximum simulation time in seconds.
		/// This is required if there are schematics which run infinitely.
		/// </summary>
		public bool NeedMaxSimulationTime
		{
			get { return _timeSimulatableItems.Any(x => x.RunsInfinitely); }
		}

		/// <summary>
		/// Indicates whether the simulation is ready to execute.
		/// This is not the case if an analog input is not filled in, a digital input is not filled in or
		/// a stateful gate has no state yet and there are simulation items which run infinitely and
		/// no maximum simulation time has been set.
		/// </summary>
		public bool IsExecutable =>
			Schema.GetDeepSchematics<IConnection>().Where(x => x.SourceNode is IInput).All(x => _presetSignals.ContainsKey(x.UniqueId)) &&
			Schema.GetDeepSchematics<DigitalStatefulGate>().All(x => _presetStates.ContainsKey(x.UniqueId)) &&
			(!NeedMaxSimulationTime || MaxSimulationTimeInSeconds > 0);

		/// <summary>
		/// The requested maximum simulation time in seconds.
		/// </summary>
		public int MaxSimulationTimeInSeconds { get; set; }

		/// <summary>
		/// The tick size of this simulation.
		/// When the schema has less complex items, the tick size can be larger.
		/// </summary>
		public Measure TickSize { get; set; }

		/// <summary>
		/// The sub tick size of this simulation.
		/// When the schema has more complex items, the sub tick size should be smaller.
		/// </summary>
		public Measure SubTickSize { get; set; }

		/// <summary>
		/// When calculated, all scenarios which contain events
		/// </summary>
		public IReadOnlyList<TimeScenario> EventfulScenarios => _eventfulScenarios;

		/// <summary>
		/// Calculate all scenarios.
		/// The scenarios for which the SchemaState is active,
		/// are two scenarios apart.
		/// This will work quite well for debouncing timers which
		/// go down quite fast, but will still skip events.
		/// </summary>
		private IEnumerable<TimeScenario> CalculateScenarios()
		{
			// An incomplete setup yields no scenarios and leaves both scenario lists untouched.
			if (!IsExecutable)
			{
				return Enumerable.Empty<TimeScenario>();
			}

			// Each calculation starts from a reset state plus presets and constants, so repeated
			// calls give the same timeline for the same inputs.
			InitializeState(State);
			// The maximum-time cutoff applies only when a maximum is needed or has been set.
			var infiniteSimulation = NeedMaxSimulationTime || MaxSimulationTimeInSeconds > 0;

			// Ticks count milliseconds, matching the TimeSpan.FromMilliseconds calls below; for
			// example, 5 seconds gives a cutoff at tick 5000.
			var maxTime = MaxSimulationTimeInSeconds * 1000;
			_eventfulScenarios = new List<TimeScenario>();
			_allTickScenarios = new List<TimeScenario>();

			int currentTick = 0;
			SetSimulationTickSizeOnSchemaItems(TickSize);
			while (true)
			{
				// Copy taken before the coarse Run, so the tick can be recomputed from its start
				// in sub-ticks.
				var originalState = new SchemaState(State);
				int originalTick = currentTick;
				Simulator.Run(State);

				if (currentTick == 0) // Always add the initial scenario
				{
					var scenario = State.ToScenario(TimeSpan.FromMilliseconds(0), 0);
					AddScenario(scenario, _eventfulScenarios);
					AddScenario(scenario, _allTickScenarios);
				}

				// Execute until the end of the simulation, if IsActive = false
				// or until the maximum simulation time in seconds has exceeded, OR infiniteSimulation is true
				var isActive = State.IsActive && !(infiniteSimulation && (currentTick >= maxTime));
				// A flank during the coarse step means the exact moment inside the tick matters.
				var outputFlanked = _timeSimulatableItems.Any(x => x.OutputFlanked(State));
				// The first tick, any tick with a flank and the last tick are replayed in
				// sub-ticks; quiet ticks keep the coarse result.
				if (currentTick == 0 || outputFlanked || !isActive)
				{
					var subtickSchemaState = originalState;
					SetSimulationTickSizeOnSchemaItems(SubTickSize);

					// If there is a state change in de current Tick
					// Then recalc from the tick before...
					// in a more subtle matter.
					var subCurrentTick = originalTick;
					// Sub-steps per tick by integer division. For example, TickSize 10 and
					// SubTickSize 1 give 10 runs, at times originalTick, originalTick+1, …
					// originalTick+9.
					var ticksPerTick = (int)TickSize.Value / (int)SubTickSize.Value;
					for (var subTickCounter = 0; subTickCounter < ticksPerTick; subTickCounter++)
					{
						Simulator.Run(subtickSchemaState);

						// Only sub-ticks with a flank are recorded, each at its own sub-tick time
						// rather than the tick's start.
						if (_timeSimulatableItems.Any(x => x.OutputFlanked(subtickSchemaState)))
						{
							var scenario = subtickSchemaState.ToScenario(TimeSpan.FromMilliseconds(subCurrentTick), 0);
							AddScenario(scenario, _eventfulScenarios);
							AddScenario(scenario, _allTickScenarios);
						}

						// Execute until the end of the simulation, if IsActive = false
						// or until the maximum simulation time in seconds has exceeded, OR infiniteSimulation is true
						isActive = subtickSchemaState.IsActive && !(infiniteSimulation && (currentTick >= maxTime));
						// Refinement stops at the sub-tick where the schema is no longer active,
						// and that sub-tick's state becomes State below.
						if (!isActive)
						{
							break;
						}

						// Re-applies the preset inputs before the next sub-step, as the outer loop
						// does between ticks.
						UpdateConnectionsInSchemaState(subtickSchemaState);
						subCurrentTick += (int)SubTickSize.Value;
					}

					// The refined state replaces the coarse result, so the next tick continues
					// from what the last sub-step produced.
					State = subtickSchemaState;
					// Restores the coarse step size before the next coarse Run.
					SetSimulationTickSizeOnSchemaItems(TickSize);
				}
				else if (isActive)
				{
					// A quiet tick goes only into the playback list, not into the event list.
					var scenario = State.ToScenario(TimeSpan.FromMilliseconds(currentTick), 0);
					AddScenario(scenario, _allTickScenarios);
				}

				// Stop the simulation when it is no longer active or the simulation time has elapsed
				if (!isActive)
				{
					// The final state is added to both lists. If a sub-tick already recorded this
					// time, AddScenario keeps that earlier scenario instead.
					var scenario = State.ToScenario(TimeSpan.FromMilliseconds(currentTick), 0);
					AddScenario(scenario, _eventfulScenarios);
					AddScenario(scenario, _allTickScenarios);
					break;
				}

				// Clears IsActive and re-applies the preset inputs, so the loop continues only if
				// the next Run leaves IsActive set.
				UpdateConnectionsInSchemaState(State);
				currentTick += (int)TickSize.Value;
			}

			// The event list stays in _eventfulScenarios; callers receive the full per-tick
			// timeline.
			return _allTickScenarios;
		}

		/// <summary>
		/// Appends a scenario unless one with the same Time already exists, and sets its Tick to
		/// its index in that list. A scenario added to both lists ends with the index from the list
		/// it was added to last, normally _allTickScenarios.
		/// </summary>
		private static void AddScenario(TimeScenario scenario, List<TimeScenario> scenarios)
		{
			if (scenarios.Any(s => s.Time == scenario.Time)) // There where two updates for the same time
			{
				return; // Just leave the previous scenario
			}

			scenarios.Add(scenario);
			scenario.Tick = scenarios.Count - 1;
		}

		/// <summary>
		/// The calculation switches every item between TickSize and SubTickSize around each refined
		/// tick.
		/// </summary>
		private void SetSimulationTickSizeOnSchemaItems(Measure simulationTickSize)
		{
			foreach (var item in _timeSimulatableItems)
			{
				item.SimulationTickSize = simulationTickSize;
			}
		}

		private void InitializeState(SchemaState state)
		{
			state.Reset();

			// Set preset signals
			foreach (var connection in Schema.GetDeepSchematics<IConnection>())
			{
				if (_presetSignals.TryGetValue(connection.UniqueId, out var signal))
				{
					switch (signal)
					{
						case AnalogSignal analogSignal when connection is Connection<AnalogSignal> analogConnection:
							// The preset value is paired with the unit's zero for analog
							// connections, and with the opposite value for digital ones.
							state.SetSignal(analogConnection.CreateSignal(analogSignal.Value, analogSignal.Value.Unit.Zero));
							break;
						case DigitalSignal digitalSignal when connection is Connection<DigitalSignal> digitalConnection:
							state.SetSignal(digitalConnection.CreateSignal(digitalSignal.Value, !digitalSignal.Value));
							break;
					}
				}
			}

			// Set preset states
			foreach (var statefulGate in Schema.GetDeepSchematics<IStatefulGate>())
			{
				if (_presetStates.TryGetValue(statefulGate.UniqueId, out var state1))
				{
					switch (state1)
					{
						case AnalogSignal analogSignal when statefulGate is AnalogStatefulGate analogStatefulGate:
							state.SetState(analogStatefulGate.CreateSignal(analogSignal.Value, analogSignal.Value.Unit.Zero, false));
							break;
						case DigitalSignal digitalSignal when statefulGate is DigitalStatefulGate digitalStatefulGate:
							state.SetState(digitalStatefulGate.CreateSignal(digitalSignal.Value, !digitalSignal.Value, false));
							break;
					}
				}
			}

			// Set constants
			foreach (var constant in Schema.GetDeepSchematics<Constant>())
			{
				// Constants are written last and do not depend on any preset.
				state.SetSignal(constant.Output, constant.Value);
			}
		}

		private void UpdateConnectionsInSchemaState(SchemaState state)
		{
			state.IsActive = false; // Not yet running
			foreach (var connection in Schema.GetDeepSchematics<IConnection>())
			{
				if (_presetSignals.TryGetValue(connection.UniqueId, out var signal) &&
					!(connection.SourceNode is InternalVariableGetSignal)) // Skip Variables
				{
					switch (signal)
					{
						case AnalogSignal analogSignal when connection is Connection<AnalogSignal> analogConnection:
							state.SetSignal(analogConnection, analogSignal.Value);
							break;
						case DigitalSignal digitalSignal when connection is Connection<DigitalSignal> digitalConnection:
							state.SetSignal(digitalConnection, digitalSignal.Value);
							break;
					}
				}
			}
		}

		public event Action<SimulationState>? SimulationStateChanged;
		public event Action<TimeScenario>? OnTick;

		/// <summary>
		/// The state of the current simulation, which can be one of: Running, Paused or NotRunning
		/// </summary>
		public SimulationState SimulationState { get; private set; }

		/// <summary>
		/// If the simulation is running, the currently simulated scenario.
		/// </summary>
		public TimeScenario? CurrentScenario => _timer?.Scenario;

		/// <summary>
		/// If the simulation is running, the current speed of the scenario execution.
		/// </summary>
		public decimal Speed
		{
			// Without a timer the speed reads as 1, and assignments are ignored.
			get => _timer?.Speed ?? 1;
			set
			{
				if (null != _timer)
				{
					_timer.Speed = value;
					if (SimulationState == SimulationState.Running)
					{
						// While running, Start is called again after the speed change; while
						// paused, the speed is only stored.
						_timer.Start();
					}
				}
			}
		}

		/// <summary>
		/// If the simulation is running, the current tick of the scenario execution.
		/// </summary>
		public int Tick
		{
			get => _timer?.Tick ?? 0;
			set
			{
				if (null != _timer)
				{
					// Does nothing before ResetTimer has created a timer.
					_timer.Tick = value;
				}
			}
		}

		/// <summary>
		/// Scans the event list from the start for the first scenario later than the current one.
		/// For example, with events at 0, 40 and 90 and a current time of 50, it jumps to 90; at or
		/// after the last event it stays put.
		/// </summary>
		public void MoveToNextEvent()
		{
			if (_timer != null)
			{
				var currentScenario = _timer.Scenario;
				var i = 0;
				for (; i < _eventfulScenarios.Count; i++)
				{
					if (_eventfulScenarios[i].Time > currentScenario.Time)
					{
						break;
					}
				}

				if (i < _eventfulScenarios.Count)
				{
					_timer.Scenario = _eventfulScenarios[i];
					ShowScenario(_eventfulScenarios[i], _scenarioTimerCancellationTokenSource.Token);
				}
			}
		}

		/// <summary>
		/// Scans backwards for the last event strictly earlier than the current one. From 50 it
		/// goes to 40, from 40 to 0, and at 0 it does nothing.
		/// </summary>
		public void MoveToPreviousEvent()
		{
			if (_timer != null)
			{
				var currentScenario = _timer.Scenario;
				var i = _eventfulScenarios.Count - 1;
				for (; i >= 0; i--)
				{
					if (_eventfulScenarios[i].Time < currentScenario.Time)
					{
						break;
					}
				}

				if (i >= 0)
				{
					_timer.Scenario = _eventfulScenarios[i];
					ShowScenario(_eventfulScenarios[i], _scenarioTimerCancellationTokenSource.Token);
				}
			}
		}

		/// <summary>
		/// Disposes any previous timer, recalculates the whole timeline and shows its starting
		/// scenario paused, then returns the timer's scenarios.
		/// </summary>
		public IEnumerable<TimeScenario> ResetTimer()
		{
			_timer?.Dispose();

			var scenarios = CalculateScenarios();
			_timer = new ScenarioTimer(scenarios, TickSize);
			_timer.OnTick += OnTimerTickChanged;

			// Called directly so the canvas and OnTick listeners see the starting scenario before
			// any timer tick.
			OnTimerTickChanged(CurrentScenario);
			ShowScenario(_timer.Scenario, _scenarioTimerCancellationTokenSource.Token);
			SimulationState = SimulationState.Paused;
			SimulationStateChanged?.Invoke(SimulationState);
			return _timer.Scenarios;
		}

		/// <summary>
		/// Changes only the state and raises the event; presets and the timer stay as they are.
		/// </summary>
		public void ResetSimulation() // Completely reset, as if the simulation has never started
		{
			SimulationState = SimulationState.NotRunning;
			SimulationStateChanged?.Invoke(SimulationState);
		}

		public void StartSimulation()
		{
			if (_timer != null)
			{
				_timer.Start();
				SimulationState = SimulationState.Running;
				SimulationStateChanged?.Invoke(SimulationState);
			}
		}

		public void StopSimulation()
		{
			if (_timer != null)
			{
				_timer.Stop();
				SimulationState = SimulationState.Paused;
				SimulationStateChanged?.Invoke(SimulationState);
			}
		}

		/// <summary>
		/// Dispatcher.Invoke runs the drawing and events on the canvas's UI thread and blocks the
		/// caller until they finish.
		/// </summary>
		private void OnTimerTickChanged(TimeScenario scenario)
		{
			if (_timer != null)
			{
				Canvas.Dispatcher.Invoke(() =>
				{
					ShowScenario(scenario, _scenarioTimerCancellationTokenSource.Token);
					OnTick?.Invoke(scenario);

					// Reaching the last index marks the run Completed; moving back from the end,
					// for example by an event jump, returns it to Paused.
					if (scenario.Tick == _timer.TickCount - 1)
					{
						SimulationState = SimulationState.Completed;
						SimulationStateChanged?.Invoke(SimulationState);
					}
					else if (SimulationState == SimulationState.Completed)
					{
						SimulationState = SimulationState.Paused;
						SimulationStateChanged?.Invoke(SimulationState);
					}
				});
			}
		}

		public void SetScenario(TimeScenario scenario)
		{
			if (_timer != null)
			{
				_timer.Scenario = scenario;
			}
		}

		/// <summary>
		/// Any item edit resets the state to NotRunning, even when the sender is neither an input
		/// nor a stateful operator.
		/// </summary>
		private void OnItemUpdated(object? sender, EventArgs e)
		{
			switch (sender)
			{
				case UIInput input:
					OnItemUpdated(input);
					break;
				case UIOperatorWithDigitalState operatorWithState:
					OnItemUpdated(operatorWithState);
					break;
			}

			ResetSimulation();
		}

		private void OnItemUpdated(UIInput item)
		{
			// Looks up the model node behind the canvas item by its UniqueId; other node types are
			// ignored.
			var node = Schema.Workspace.GetSchematic(item.LanguageItem.UniqueId);
			switch (node)
			{
				case AnalogInput input:
					UpdateAnalogInput(item, input);
					break;
				case DigitalInput input:
					UpdateDigitalInput(item, input);
					break;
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
			// The preset is keyed by the output connection's id, which is the key IsExecutable and
			// InitializeState look up.
			var guid = input.Output.Connection!.UniqueId;
			if (null != item.OutputConnectors[0].AnalogState)
			{
				_presetSignals[guid] = input.Output.CreateSignal(item.OutputConnectors[0].AnalogState!);
			}
			else
			{
				_presetSignals.TryRemove(guid, out _);
			}
		}

		private void UpdateDigitalInput(UIInput item, DigitalInput input)
		{
			var guid = input.Output.Connection!.UniqueId;
			// Active and NotActive store true and false; SetState removes the preset.
			switch (item.EvaluationState)
			{
					case EvaluationState.Active:
						_presetSignals[guid] = input.Output.CreateSignal(true);
						break;
					case EvaluationState.NotActive:
						_presetSignals[guid] = input.Output.CreateSignal(false);
						break;
					case EvaluationState.SetState:
						_presetSignals.TryRemove(guid, out _);
						break;
			}
		}

		private void UpdateDigitalState(UIOperatorWithDigitalState item, DigitalStatefulGate gate)
		{
			// Same mapping as for digital inputs, but keyed by the gate's own UniqueId.
			switch (item.EvaluationStateForOperator)
			{
				case EvaluationState.Active:
					_presetStates[gate.UniqueId] = gate.CreateSignal(true, null, false);
					break;
				case EvaluationState.NotActive:
					_presetStates[gate.UniqueId] = gate.CreateSignal(false, null, false);
					break;
				case EvaluationState.SetState:
					_presetStates.TryRemove(gate.UniqueId, out _);
					break;
			}
		}

		/// <summary>
		/// Base disposal runs first. Then the handlers are detached, the token passed to
		/// ShowScenario is cancelled and the timer is disposed.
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
				_scenarioTimerCancellationTokenSource.Cancel();
				_timer?.Dispose();
			}
		}
	}
}
