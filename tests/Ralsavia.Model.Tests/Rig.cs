/*
 * Test harness for simulating one BIC schema. The constructor creates a language manager and an
 * empty schema. In, Out, Op, Const, Wire and Gate add items to it. Start converts everything to a
 * simulation workspace, sets the tick size, creates the Simulator and takes the state of the
 * single schema. Set, Run, D, A and Node work on Ws and State, so they can only be called after
 * Start. The assembly attribute makes the tests in this assembly run one after another.
 */
using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Ixrano.Units;
using Ixrano.Units.Repository;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Workspaces.Simulation;
using LSchema = Obvavia.LanguageModel.ISchema;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Ralsavia.Model.Tests
{
    /// <summary>A BIC schema built through 002, converted to a simulation workspace and run tick by tick.</summary>
    internal sealed class Rig
    {
        /// <summary>
        /// As the tests use them, D1 to D3 are digital inputs and DOut a digital output, while A1
        /// and AOut are analogue.
        /// </summary>
        public const string D1 = "BWE-EG1PTOEngaged", D2 = "BWE-EG2PTOEngaged", D3 = "BWE-ED1PTOEngaged", DOut = "BWE-ActivateEG1PTO";
        public const string A1 = "BWE-AnalogueEngineCoolantTemperature", AOut = "BWE-PresentIndoorTemperatureForDriverZone";

        public readonly ILanguageManager Lm;
        public readonly LSchema S;
        /// <summary>
        /// These stay null until Start assigns them.
        /// </summary>
        public SimulationWorkspace Ws;
        public Simulator Simulator;
        public SchemaState State;

        public Rig(string ecu = "BCI2", string version = "1.3.0.0")
        {
            Lm = Bic.Manager(ecu, version);
            S = Lm.Bic.CreateAndAddSchema();
        }

        /// <summary>
        /// Gives null if the unit system has no "ms" unit.
        /// </summary>
        public static Unit Ms => Bic.Units.TryGetUnit("ms", out var u) ? u : null;
        public static Unit One => UnitRepository.GetUnitSystem<RalsaviaSI>().Dimensionless;

        public IItem In(string name = D1) => S.Input(Lm, name);
        public IItem Out(string name = DOut) => S.Output(Lm, name);
        public IItem Op(string name) => S.Op(Lm, name);
        public IItem Const(int value, Unit unit) => S.Const(value, unit);
        public Rig Wire(IItem from, IItem to, int input = 0, int output = 0) { S.Wire(from, to, input, output); return this; }

        /// <summary>An operator fed by the given items in connector order; returns the new output it drives.</summary>
        public IItem Gate(string op, string output, params IItem[] inputs) => Gate(Op(op), output, inputs);

        public IItem Gate(IItem g, string output, params IItem[] inputs)
        {
            // inputs[i] goes to input connector i, so the order of arguments sets which input each
            // item feeds.
            for (var i = 0; i < inputs.Length; i++) Wire(inputs[i], g, i);
            var o = Out(output);
            Wire(g, o);
            return o;
        }

        public static Unit UnitOf(IItem item) => (Unit)item.OutputConnectors[0].Unit;

        public Rig Start(int tickMs = 100)
        {
            Ws = Bic.Simulate(Lm);
            // Only time-aware schematics get a tick size. At 100 ms per tick, each Run moves time
            // on by 100 ms, so a 300 ms delay takes three runs.
            foreach (var t in Ws.Schematics.OfType<ITimeSimulatable>()) t.SimulationTickSize = new Measure(Ms, tickMs);
            Simulator = new Simulator(Ws);
            // Single throws unless the workspace holds exactly one schema.
            State = Simulator.GetState(Ws.Schemas.Cast<Schema>().Single());
            return this;
        }

        /// <summary>
        /// Finds the simulation schematic by the design item's UniqueId, which relies on the
        /// conversion keeping that id.
        /// </summary>
        public T Node<T>(IItem item) where T : ISchematic => Ws.GetSchematic<T>(item.UniqueId);

        /// <summary>
        /// An input node drives its signal through its first output connector, so that is where the
        /// value is written.
        /// </summary>
        public void Set(IItem input, bool value) => State.SetSignal((DigitalConnector)Node<Node>(input).OutputConnectors[0], value);

        public void Set(IItem input, int value)
        {
            var c = (AnalogConnector)Node<Node>(input).OutputConnectors[0];
            State.SetSignal(c, new Measure(c.Unit, value));
        }

        /// <summary>
        /// Reads what arrives at the output node's first input connector.
        /// </summary>
        public ISignal Signal(IItem output) => State.GetSignal(Node<Node>(output).InputConnectors[0]);
        public bool D(IItem output) => (DigitalSignal)Signal(output);
        /// <summary>
        /// The measure's value is cast to int, so any fractional part is dropped.
        /// </summary>
        public int A(IItem output) => (int)((AnalogSignal)Signal(output)).Value.Value;

        public void Run() => Simulator.Run(State);

        /// <summary>Sets the digital input for each tick in turn and returns the output after each run.</summary>
        public bool[] Ticks(IItem input, IItem output, params bool[] values) =>
            values.Select(v => { Set(input, v); Run(); return D(output); }).ToArray();
    }
}
