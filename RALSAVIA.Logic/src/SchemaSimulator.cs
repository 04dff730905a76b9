/*
 * Creates one simulator over a workspace built from the given language manager and unit system,
 * then hands it to each kind of simulation, each bound to a designer canvas. Every run method only
 * constructs the matching simulation object. The simulation reads and writes state through that
 * one simulator, so all runs made from one instance use the same workspace.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ralsavia.Model;
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Obvavia;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.Units;
using Connection = Ixrano.RALSAVIA.Logic.Connection;
using Schema = Ralsavia.Model.Schematics.Simulation.Schema;

namespace Ixrano.RALSAVIA.Logic;

public class SchemaSimulator
{
    /// <summary>
    /// Built once in the constructor and passed to every simulation created here.
    /// </summary>
    private readonly Simulator _simulator;

    public SchemaSimulator(ILanguageManager manager, UnitSystem unitSystem)
    {
        _simulator = new Simulator(SimulationWorkspace
            .Create(BicWorkspace
                .Create(manager, unitSystem)));
        
    }

    public InteractiveSimulation RunInteractive(DesignerCanvas canvas)
    {
        return new InteractiveSimulation(_simulator, canvas);
    }

    public LiveSimulation RunLive(IDiagnosticCommunicationDispatcher dispatcher, DesignerCanvas canvas, IReadOnlyDictionary<string, IRalsaviaUnitSystem> unitSystems)
    {
        return new LiveSimulation(dispatcher, _simulator, canvas, unitSystems);
    }

    public ScenarioSimulation RunScenarios(DesignerCanvas canvas)
    {
        return new ScenarioSimulation(_simulator, canvas);
    }

    public SnapshotSimulation RunSnapshot(DesignerCanvas canvas, byte[] snapshot)
    {
        return new SnapshotSimulation(_simulator, canvas, snapshot);
    }

    public TimeSimulation RunTimeSimulation(DesignerCanvas canvas, int millisecondsPerTick, int millisecondsPerSubTick)
    {
        // Tick lengths arrive as plain millisecond counts, and multiplying by the workspace's "ms"
        // unit One turns them into measures, so 50 becomes 50 ms. Without that unit no time
        // simulation can be built, so an exception is thrown.
        if (_simulator.Workspace.UnitSystem.TryGetUnit("ms", out var timeUnit))
        {
            return new TimeSimulation(_simulator, canvas, millisecondsPerTick * timeUnit.One, millisecondsPerSubTick * timeUnit.One);
        }

        throw new Exception("Could not load millisecond unit");
    }
}
