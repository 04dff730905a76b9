/*
 * Base for the simulation kinds. It binds a designer canvas to its schema in the simulator
 * workspace and to that schema's state. It writes user-edited inputs and gate states into the
 * state, and paints signals from a scenario back onto connections, outputs and stateful operators.
 * SetDefaultState drives every input and stateful gate to false or zero and runs the simulator,
 * and DefaultScenario then captures the result. The canvas unit handler is copied at construction
 * and put back on dispose, after a reset, so unit changes made while simulating do not outlast the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralsavia.Model;
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.Design;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Workspaces.Simulation;
using Obvavia;
using Obvavia.Graph;
using IConnection = Ralsavia.Model.Schematics.IConnection;
using IConnector = Ralsavia.Model.Schematics.IConnector;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.UIItems;
using Schema = Ralsavia.Model.Schematics.Simulation.Schema;
using System.Threading;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.Units;
using Ixrano.Units.Interface;

namespace Ixrano.RALSAVIA.Logic;

public abstract class Simulation : IDisposable
{
    /// <summary>
    /// Copy of the canvas unit handler as it was when the simulation started; Dispose restores it.
    /// </summary>
    private readonly DefaultUnitHandler _designUnitHandler;
    private bool _disposed;

    /// <summary>
    /// The schema is looked up in the workspace by the canvas schema's UniqueId, and its state
    /// comes from the simulator.
    /// </summary>
    protected Simulation(Simulator simulator, DesignerCanvas canvas)
    {
        Simulator = simulator;
        Canvas = canvas;
        Schema = Simulator.Workspace.GetSchematic<Schema>(canvas.Schema.UniqueId);
        State = Simulator.GetState(Schema);
        _designUnitHandler = Canvas.UnitHandler.Copy();
    }
    ~Simulation()
    {
        Dispose(false);
    }
    

    public Simulator Simulator { get; }
    public DesignerCanvas Canvas { get; }
    public Schema Schema { get; }
    internal SchemaState State { get; set; }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Runs once. The finalizer passes false and only sets the flag, so resetting the canvas and
    /// restoring its unit handler happen only through an explicit Dispose.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            _disposed = true;
            if (disposing)
            {
                Reset();
                Canvas.UnitHandler.Replace(_designUnitHandler);
                Canvas.UnitHandler.Update();
            }
        }
    }

    /// <summary>
    /// Clears the simulation state and the drawn state of every connection, of its source item and
    /// of any output it feeds.
    /// </summary>
    public virtual void Reset()
    {
        State.Reset();
        foreach (var connection in Canvas.GetAllConnections())
        {
            connection.ResetState();
            connection.Source?.ParentUiItem.Reset();
            if (connection.Target?.ParentUiItem is UIOutput op)
            {
                op.Reset();
            }
        }
    }

    /// <summary>
    /// Reading this property has side effects: it resets the state, applies the defaults and runs
    /// the simulator before capturing the scenario.
    /// </summary>
    public Scenario DefaultScenario 
    {
        get
        {
            SetDefaultState();
            return State.ToScenario();
        }
    }

    public void SetDefaultState()
    {
        State.Reset();

        // Only connections whose source node is an input are seeded. Digital ones get false;
        // analog ones get zero in the connector's unit, or dimensionless zero when it has none.
        foreach (var inp in Schema.GetDeepSchematics<IConnection>())
        {
            if (inp.SourceNode is IInput)
            {
                switch (inp.Source)
                {
                    case DigitalConnector digital:
                        State.SetSignal(digital, false);
                        break;
                    case AnalogConnector analog:
                        State.SetSignal(analog, analog.Unit?.Zero ?? UnitManager.UnitSystem.Dimensionless.Zero);
                        break;
                }
            }
        }

        foreach (var g in Schema.GetDeepSchematics<IStatefulGate>())
        {
            switch (g)
            {
                case DigitalStatefulGate state:
                    State.SetState(state, false, false);
                    break;
                // Case order matters. Time-simulatable gates, cast here as analog stateful gates,
                // have their state removed rather than set to zero, so this case must stay before
                // the AnalogStatefulGate case.
                case ITimeSimulatable timeSimulatable:
                    State.RemoveState((AnalogStatefulGate)timeSimulatable);
                    break;
                case AnalogStatefulGate state:
                    State.SetState(state, state.Unit?.Zero ?? UnitManager.UnitSystem.Dimensionless.Zero, false);
                    break;
            }
        }

        Simulator.Run(State);
    }

    public Scenario GetCurrentScenario()
    {
        return State.ToScenario();
    }

    public virtual void ShowScenario(Scenario scenario)
    {
        ShowScenario(scenario, CancellationToken.None);
    }
    
    /// <summary>
    /// Connections from each function object's inner canvas are added to the canvas's own
    /// connections. Each is then matched to the scenario by its interface connection's UniqueId. On
    /// cancellation the method returns at once, leaving earlier items painted and later ones
    /// unchanged.
    /// </summary>
    public virtual void ShowScenario(Scenario scenario, CancellationToken token)
    {
        var connections = Canvas.GetAllConnections().ToList();
        var functionObjectC = Canvas.GetAllUIItems().OfType<UIFunctionObject>();
        foreach (var functionObject in functionObjectC)
        {
            connections.AddRange(functionObject.DesignerCanvas.GetAllConnections().ToList());
        }


        foreach (var connection in connections)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            if (scenario.Signals.TryGetValue(connection.InterfaceConnection.UniqueId, out var signal))
            {
                switch (signal)
                {
                    case AnalogSignal analog:
                        UpdateAnalogConnection(connection, analog);
                        break;
                    case DigitalSignal digital:
                        UpdateDigitalConnection(connection, digital);
                        break;
                }
            }
        }

        foreach (var g in Schema.GetDeepSchematics<IStatefulGate>())
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            if (scenario.States.TryGetValue(g.UniqueId, out var signal))
            {
                // A gate state goes to the UI item with the same UniqueId, but only when the
                // signal kind matches the operator kind and the operator has an internal state.
                switch (Canvas.GetItem<UIItem>(g.UniqueId))
                {
                    case UIOperatorWithAnalogState analog:
                        if (signal is AnalogSignal analogSignal && analog.InternalState != null)
                        {
                            analog.InternalState.Unit = analogSignal.Value.Unit;
                            analog.InternalState.State = (int)analogSignal.Value;
                        }

                        break;
                    case UIOperatorWithDigitalState digital:
                        if (signal is DigitalSignal digitalSignal && digital.InternalState != null)
                        {
                            digital.InternalState.State = digitalSignal;
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reads the input's first output connector and writes it into the state of the workspace
    /// connector it maps to. An analog connector with a unit gets the value converted into that
    /// unit, or zero in that unit when there is no value. One without a unit gets the raw value or
    /// dimensionless zero. A digital connector is true only when the drawn state is Active.
    /// </summary>
    protected virtual void UpdateInput(UIInput input)
    {
        // Get the interfaceConnection
        var id = input.OutputConnectors[0].InterfaceConnector.UniqueId;
        switch (Simulator.Workspace.GetSchematic<IConnector>(id))
        {
            case AnalogConnector a:
                if (a.Unit != null)
                {
                    State.SetSignal(a, input.OutputConnectors[0].AnalogState?[a.Unit] ?? new Measure(a.Unit, 0));
                }
                else
                {
                    State.SetSignal(a, input.OutputConnectors[0].AnalogState ?? Project.Instance.UnitSystem.Dimensionless.Zero);
                }
                break;
            case DigitalConnector d:
                State.SetSignal(d, input.OutputConnectors[0].GraphicalState == GraphicalState.Active);
                break;
        }
    }

    protected virtual void UpdateAnalogState(UIOperatorWithAnalogState op)
    {
        // Constants are skipped, so their state is never written from the UI.
        if (op is UIConstant)
        {
            return;
        }
        var id = op.LanguageItem.UniqueId;
        var gate = Simulator.Workspace.GetSchematic<StatefulGate<AnalogSignal>>(id);
        if (gate != null && op.InternalState != null)
        {
            State.SetState(gate, op.InternalState.ToMeasure(), false);
        }
    }

    protected virtual void UpdateDigitalState(UIOperatorWithDigitalState op)
    {
        var id = op.LanguageItem.UniqueId;
        var gate = Simulator.Workspace.GetSchematic<StatefulGate<DigitalSignal>>(id);

        if (gate == null || op.InternalState == null)
        {
            return;
        }

        State.SetState(gate, op.InternalState.State, false);
    }

    /// <summary>
    /// An analog signal with an error is shown as zero in its unit (or dimensionless zero), and the
    /// connection is marked inactive; otherwise its value is shown. An output at the target gets
    /// the same value and graphical state.
    /// </summary>
    protected void UpdateAnalogConnection(Connection connection, AnalogSignal signal)
    {
        var state = signal.HasError() ? signal.Unit?.Zero ?? UnitManager.UnitSystem.Dimensionless.Zero : signal.Value;
        var gState = GetGraphicalState(signal);
        connection.Source.AnalogState = state;
        connection.Source.GraphicalState = gState;
        connection.Source.ParentUiItem!.GraphicalState = gState;
        connection.IsActive = !signal.HasError();
        if (connection.Target.ParentUiItem is UIOutput op)
        {
            connection.Target.AnalogState = state;
            op.GraphicalState = gState;
        }
    }

    protected void UpdateDigitalConnection(Connection connection, DigitalSignal signal)
    {
        // True only for a signal that is error-free and high; this decides whether the connection
        // is drawn as active.
        var state = !signal.HasError() && signal;
        var gState = GetGraphicalState(signal);
        connection.Source.GraphicalState = gState;
        connection.Source.ParentUiItem!.GraphicalState = gState;
        connection.IsActive = state;
        if (connection.Target.ParentUiItem is UIOutput op)
        {
            op.GraphicalState = connection.Target.GraphicalState = gState;
        }
    }

    /// <summary>
    /// Errors are mapped first: a HighPulseException shows as PulseState only in live runs, a
    /// SignalError with NoValue or NonExistingSignal as NotAvailable, and any other error as Error.
    /// Without an error, a digital signal maps to Active or NotActive, and every other signal to
    /// Active.
    /// </summary>
    protected GraphicalState GetGraphicalState(ISignal signal)
    {
        if (signal.HasError())
        {
            if (signal.Error is Ralsavia.Model.HighPulseException && this is LiveSimulation)
            {
                return GraphicalState.PulseState;
            }

            if (signal.Error is SignalError { Status: DataStatus.NotValidData or DataStatus.UnableToReadStatus })
            {
                return GraphicalState.NotAvailable;
            }

            return GraphicalState.Error;
        }

        if (signal is DigitalSignal digital)
        {
            if (digital)
            {
                return GraphicalState.Active;
            }
            else
            {
                return GraphicalState.NotActive;
            }
        }

        return GraphicalState.Active;
    }
}
