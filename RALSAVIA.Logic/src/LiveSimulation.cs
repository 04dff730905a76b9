/*
 * Mirrors a connected vehicle on the canvas: it reads inputs and stateful gate values through the
 * diagnostic dispatcher, evaluates the diagram and shows the result. The constructor builds fixed
 * lookup tables and puts the canvas into fault-search display. Run starts PollIo once on a
 * long-running task. PollIo opens the I/O reads and loops until the token is cancelled: poll,
 * Simulator.Run, show the scenario on the UI thread, then raise OutputTriggered for flanks. Reset
 * cancels the token and blocks until the loop has torn down its I/O.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Units;
using Ixrano.Units.Interface;
using Project = Ixrano.RALSAVIA.Logic.Project;

namespace Ixrano.RALSAVIA.Logic
{
    public class LiveSimulation : Simulation
    {
        private readonly IDiagnosticCommunicationDispatcher _diagnosticCommunicationDispatcher;
        private readonly IDictionary<Guid, string> _scommMap;
        private readonly CancellationTokenSource _tokenSource;
        private readonly Dictionary<string, Unit> _scommUnits;
        private readonly Dictionary<Guid, bool> _isPersistent;
        private readonly Dictionary<Guid, UIInput> _uiInputs;

        public Task<Exception> SimulationResult { get; private set; }

        internal LiveSimulation(
            IDiagnosticCommunicationDispatcher dispatcher, 
            Ralsavia.Model.Simulation.Simulator simulator, 
            DesignerCanvas canvas, 
            IReadOnlyDictionary<string, IRalsaviaUnitSystem> unitSystems)
                : base(simulator, canvas)
        {
            _diagnosticCommunicationDispatcher = dispatcher;
            // Maps each input's id to its ScommId. SetupIo and PollInputs index this by the
            // UniqueId of every IInput in the schema, so each such input needs an entry.
            _scommMap = Canvas.GetAllUIItems().OfType<UIInput>().ToDictionary(x => x.LanguageItem.UniqueId, x => x.ToolBoxItemInput.ScommId);
            // The input blocks by the same ids, so the polling thread can store each Ixrano status
            // without touching the canvas.
            _uiInputs = Canvas.GetAllUIItems().OfType<UIInput>().ToDictionary(x => x.LanguageItem.UniqueId);
            // ScommName to Unit across all unit systems, skipping units without a ScommName.
            // ToDictionary throws if two systems share a ScommName.
            _scommUnits = unitSystems.SelectMany(x => x.Value.Units.Where(y => !string.IsNullOrEmpty(y.Value.ScommName)).Select(y => (y.Value.ScommName, UnitManager.GetUnit(y.Value)))).ToDictionary(x => x.ScommName, x => x.Item2);
            // Single-use: once cancelled it is never replaced, so a stopped simulation cannot be
            // restarted.
            _tokenSource = new CancellationTokenSource();
            // A snapshot of each item's IsPersistent flag taken at construction; later changes are
            // not seen, and gates with no entry count as non-persistent.
            _isPersistent = Canvas.GetAllUIItems().Where(x => x is IPersistent).ToDictionary(x => x.LanguageItem.UniqueId, x => (x as IPersistent).IsPersistent);
            
            Initialize();
        }

        public override void Reset()
        {
            if (!_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
            }

            // Blocks until PollIo has left its loop and TearDownIo has run, before the base state
            // is reset.
            SimulationResult.Wait();

            base.Reset();
        }

        private void Initialize()
        {
            foreach (UIItem item in Canvas.GetAllUIItems())
            {
                item.Reset();
                item.FaultSearchMode = true;
            }

            foreach (Connection connection in Canvas.GetAllConnections())
            {
                connection.SimulationMode = false;
                connection.FaultSearchMode = true;
            }

            // Resets the base state only once every item and connection is in fault-search
            // display.
            SetDefaultState();
        }

        public void Run()
        {
            // SimulationResult is never cleared, so calls after the first do nothing.
            if (SimulationResult == null)
            {
                // The task's result is the exception that ended polling, or null for a normal
                // stop, because PollIo catches everything itself.
                SimulationResult = Task.Factory.StartNew(PollIo, TaskCreationOptions.LongRunning);
            }
        }

        public event Action<Guid, bool> OutputTriggered;
        
        private Exception PollIo()
        {
            try
            {
                SetupIo();

                // These four flags are computed once, so a whole category of status read is
                // skipped on every loop pass when the schema has no gate of that kind.
                var hasActiveAnalogGates = Schema.GetDeepSchematics<AnalogStatefulGate>()
                    .Where(IsNonPersistent)
                    .Any();

                var hasActiveDigitalGates = Schema.GetDeepSchematics<DigitalStatefulGate>()
                    .Where(IsNonPersistent)
                    .Any();

                var hasPersisentAnalogGates = Schema.GetDeepSchematics<AnalogStatefulGate>()
                    .Where(IsPersistent)
                    .Any();

                var hasPersistentDigitalGates = Schema.GetDeepSchematics<DigitalStatefulGate>()
                    .Where(IsPersistent)
                    .Any();

                // Will run until the cancellation token has said we have to stop
                while (!_tokenSource.IsCancellationRequested)
                {
                    PollInputs();           

                    if (hasActiveDigitalGates)
                    {
                        PollDigitalStates();
                    }

                    if (hasActiveAnalogGates)
                    {
                        PollAnalogStates();
                    }

                    if (hasPersistentDigitalGates)
                    {
                        PollPersistentDigitalStates();
                    }

                    if (hasPersisentAnalogGates)
                    {
                        PollPersistentAnalogStates();
                    }

                    // Checked again so that a cancellation during polling does not run the
                    // simulator or touch the UI with partly updated state.
                    if (_tokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    Simulator.Run(State);

                    var scenario = State.ToScenario();
                    if (scenario.Signals.Count > 0 || scenario.States.Count > 0)
                    {
                        // Invoke is synchronous, so the scenario is drawn before output flanks are
                        // checked and before the next poll starts. It is skipped entirely when the
                        // run produced no signals or states.
                        Canvas.Dispatcher.Invoke(() => ShowScenario(scenario, _tokenSource.Token), DispatcherPriority.Normal, _tokenSource.Token);
                        CheckTriggeredOutputs();
                    }
                }

                return null;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                return ex;
            }
            finally
            {
                // Runs even if SetupIo threw partway, so any reads that were started are ended.
                TearDownIo();
            }
        }

        private bool IsPersistent(IStatefulGate gate)
        {
            if (!_isPersistent.TryGetValue(gate.UniqueId, out var isPersistent))
                return false;

            return isPersistent;
        }

        private bool IsNonPersistent(IStatefulGate gate)
        {
            return !IsPersistent(gate);
        }

        private void SetupIo()
        {
            var inputs = Schema.GetDeepSchematics<IInput>();

            // Start listening on read individual inputs
            foreach (var input in inputs)
            {
                // The first input that cannot be opened throws, which ends PollIo with that
                // exception as SimulationResult.
                _diagnosticCommunicationDispatcher.BeginReadIo(_scommMap[input.UniqueId], out var success);
                if(!success)
                {
                    throw new Exception("Could not read io: " + _scommMap[input.UniqueId]);
                }                
            }

            // The handler is attached before listening starts, so no condition change is missed.
            _diagnosticCommunicationDispatcher.IOActivationForbiddenEvent += IoActivationForbiddenCallBackEvent;
            _diagnosticCommunicationDispatcher.StartListeningOnIOActivationForbiddenCondition();
        }

        private void TearDownIo()
        {
            try
            {
                _diagnosticCommunicationDispatcher.EndReadIo(null);
                _diagnosticCommunicationDispatcher.StopListeningOnIOActivationForbiddenCondition();
                _diagnosticCommunicationDispatcher.IOActivationForbiddenEvent -= IoActivationForbiddenCallBackEvent;
            }
            catch (Exception e)
            {
                // Teardown failures are only logged, so they never replace the result PollIo
                // returns.
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Unable to tear down the io activation condition listener." + e.Message);
            }
        }

        private void IoActivationForbiddenCallBackEvent(bool conditionValue)
        {
            // The dispatcher may raise this off the UI thread; then the call is re-posted
            // asynchronously to the UI thread and this invocation returns.
            if (!Canvas.Dispatcher.CheckAccess())
            {
                Canvas.Dispatcher.BeginInvoke(new Action(() =>
                                IoActivationForbiddenCallBackEvent(conditionValue)));
                return;
            }

            foreach (var uiItem in Canvas.GetAllUIItems().OfType<UIInput>())
            {
                uiItem.ToolBoxItemInput.IsIOActivationForbidden = conditionValue;
            }
        }

        private void PollInputs()
        {
            foreach (var input in Schema.GetDeepSchematics<IInput>())
            {
                if(_tokenSource.IsCancellationRequested)
                {
                    return;
                }

                // This call is outside the try, so an exception here ends the whole polling loop
                // rather than marking just this input.
                _diagnosticCommunicationDispatcher.PollIo(_scommMap[input.UniqueId], out var data);
                if (data is IIxranoStateIOData ixranoData && _uiInputs.TryGetValue(input.UniqueId, out var uiInput))
                {
                    uiInput.IxranoState = ixranoData.IxranoState;
                }

                try
                {
                    switch (input.OutputConnectors[0])
                    {
                        case AnalogConnector analogOutput:
                            analogOutput[State] = ParseAnalog(analogOutput.Unit, data);
                            break;
                        case DigitalConnector digitalOutput:
                            digitalOutput[State] = ParseDigital(data);
                            break;
                    }
                }
                catch(Exception e)
                {
                    // A parse failure, including a SignalError for a non-OK or missing status,
                    // becomes an error signal on the connector, so the diagram shows the fault and
                    // polling continues. Connectors that are neither analog nor digital are left
                    // untouched.
                    State.SetSignal(input.OutputConnectors[0].CreateSignal(e));
                }
            }
        }

        private void PollAnalogStates()
        {
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }

            _diagnosticCommunicationDispatcher.ReadAnalogStatuses(out var values, out var error);
            // A negative error code skips this round, and every gate keeps the state it had.
            if (error.ErrorCode < 0)
            {
                return;
            }

            foreach (var gate in Schema.GetDeepSchematics<AnalogStatefulGate>().Where(IsNonPersistent))
            {
                if (_tokenSource.IsCancellationRequested)
                {
                    return;
                }

                // Values are keyed by the gate's StateId.Id as an int; a gate with no value in the
                // reply keeps its previous state.
                if (values.TryGetValue(gate.StateId.Id, out var v))
                {
                    // The raw value is cast to Fraction and taken to be in the gate's own unit.
                    State.SetState(gate, new Measure(gate.Unit, (Fraction)v), true);
                }
            }
        }

        private void PollDigitalStates()
        {
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }

            _diagnosticCommunicationDispatcher.ReadDigitalStatuses(out var values, out var error);
            if (error.ErrorCode < 0)
            {
                return;
            }

            foreach (var gate in Schema.GetDeepSchematics<DigitalStatefulGate>().Where(IsNonPersistent))
            {
                if(_tokenSource.IsCancellationRequested)
                {
                    return;
                }

                if (values.TryGetValue(gate.StateId.Id, out var v))
                {
                    State.SetState(gate, v, true);
                }
            }
        }

        private void PollPersistentAnalogStates()
        {
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }

            // Same flow as PollAnalogStates, but it reads the persistent status set and touches
            // only gates flagged persistent.
            _diagnosticCommunicationDispatcher.ReadPersistentAnalogStatuses(out var values, out var error);
            if (error.ErrorCode < 0)
            {
                return;
            }

            foreach (var gate in Schema.GetDeepSchematics<AnalogStatefulGate>().Where(IsPersistent))
            {
                if (_tokenSource.IsCancellationRequested)
                {
                    return;
                }

                if (values.TryGetValue(gate.StateId.Id, out var v))
                {
                    State.SetState(gate, new Measure(gate.Unit, (Fraction)v), true);
                }
            }
        }

        private void PollPersistentDigitalStates()
        {
            if (_tokenSource.IsCancellationRequested)
            {
                return;
            }

            // Same flow as PollDigitalStates, restricted to persistent gates and their separate
            // status read.
            _diagnosticCommunicationDispatcher.ReadPersistentDigitalStatuses(out var values, out var error);
            if (error.ErrorCode < 0)
            {
                return;
            }

            foreach (var gate in Schema.GetDeepSchematics<DigitalStatefulGate>().Where(IsPersistent))
            {
                if (_tokenSource.IsCancellationRequested)
                {
                    return;
                }

                if (values.TryGetValue(gate.StateId.Id, out var v))
                {
                    State.SetState(gate, v, true);
                }
            }
        }

        private Measure ParseAnalog(Unit unit, IIOData data)
        {
            if (data == null || data.Status !=
                DataStatus.Ok)
            {
                // Missing data is reported as E_IO_SIGNAL_NOT_AVAILABLE; otherwise the read's own
                // status is carried.
                throw new SignalError(data?.Status ?? DataStatus.UnableToReadStatus);
            }

            // A connector without a unit is treated as dimensionless.
            var safeUnit = unit ?? Project.Instance.UnitSystem.Dimensionless;

            var unit2 = GetScommUnit(safeUnit, data);

            if (decimal.TryParse(data.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture,
                out var v))
            {
                // The value is truncated, not rounded, to four decimals. Example: "12.34567" gives
                // 123456.7, the int cast makes it 123456, and the Fraction is 123456/10000 =
                // 12.3456. The indexer then converts it from the reported unit to safeUnit.
                var measure = new Measure(unit2, new Fraction((int)(v * 10000), 10000));
                return measure[safeUnit];
            }

            // Text that does not parse as a decimal yields zero rather than an error signal.
            return safeUnit.Zero;
        }

        private bool ParseDigital(IIOData data)
        {
            if (data == null || data.Status !=
                DataStatus.Ok)
            {
                throw new SignalError(data?.Status ?? DataStatus.UnableToReadStatus);
            }

            switch (data)
            {
                case IIxranoStateIOData ixranoStatus:
                    // Both Miss and Pass read as true and Err as false. Any other state, or data
                    // that is not IIxranoStateIOData, falls through to false.
                    switch (ixranoStatus.IxranoState)
                    {
                        case IxranoState.Active1:
                        case IxranoState.Active2:
                            return true;
                        case IxranoState.NotActive:
                            return false;
                    }
                    break;
            }

            return false;
        }

        private void CheckTriggeredOutputs()
        {    
            foreach (DigitalOutput op in Schema.GetDeepSchematics<DigitalOutput>())
            {                
                // Only a non-zero flank raises the event, so a steady signal, high or low, reports
                // nothing. The event fires on the polling thread, not the UI thread.
                var val = State.GetSignal(op.InputConnectors[0]);
                if (val != null)
                {                                        
                    if (val.Flank > 0)
                    {
                        // Positive flank(trigger) has been made for the DigitalOutput
                        OutputTriggered?.Invoke(op.UniqueId, true);
                    }
                    if (val.Flank < 0)
                    {
                        // Negative flank(trigger) has been made for the DigitalOutput
                        OutputTriggered?.Invoke(op.UniqueId, false);
                    }
                }
            }
        }

        private Unit GetScommUnit(Unit safeUnit, IIOData data)
        {
            if (data == null || data.Unit == null)
            {
                return safeUnit;
            }

            //The unitSystems in Scomm is based on string and it should be compatible for all
            //And the scomm config file contains the unit used for the Scomm sent.
            if ((_scommUnits.TryGetValue(data.Unit, out var unit) || UnitManager.UnitSystem.TryGetUnit(data.Unit, out unit)) && unit.PhysicalQuantity.InvariantEquals(safeUnit.PhysicalQuantity))
            {
                    return unit;
            }

            return safeUnit;
        }

    }
}
