/*
 * Tests of how simulation runs are recorded, stepped and searched. One test records a ToScenario
 * snapshot after each run. One wires an internal variable's SET output to its GET input. One
 * drives SchemaEmulator in real time through UpdateInput and polls GetScenarios. Two ask
 * RecommendationsSearcher which input sets turn an output on. Scenario signals are keyed by the id
 * of the connection that feeds the output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Obvavia.Graph;
using Obvavia.InternalVariables;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Workspaces.Simulation;
using Xunit;

namespace Ralsavia.Model.Tests
{
    public class ScenarioTests
    {
        [Fact]
        public void TimeScenarioRecordsTheOutputTraceOfInputChanges()
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate("OnDelayTimer", Rig.DOut, x, r.Const(200, Rig.Ms));
            r.Start(100);
            // Scenarios key their signals by connection, so the id of the connection feeding the
            // output is looked up here.
            var outId = r.Node<Node>(o).InputConnectors[0].Connection.UniqueId;
            var scenarios = new List<TimeScenario>();
            // Pairs each input value with its index, which serves as the tick number for the
            // snapshot.
            foreach (var (v, tick) in new[] { false, true, true, true, true, false }.Select((v, i) => (v, i)))
            {
                r.Set(x, v);
                r.Run();
                scenarios.Add(r.State.ToScenario(TimeSpan.FromMilliseconds(100 * tick), tick));
            }
            // With a 200 ms delay and 100 ms ticks, the input rises at tick 1 and the output comes
            // on at tick 3, two ticks later. It goes off in the same run as the input drops, at
            // tick 5.
            Assert.Equal(new[] { false, false, false, true, true, false }, scenarios.Select(s => (bool)(DigitalSignal)s.Signals[outId]));
            Assert.Equal(TimeSpan.FromMilliseconds(300), scenarios[3].Time);
            Assert.Equal(3, scenarios[3].Tick);
            // Tick 3 has time 3 × 100 ms = 300 ms. Its States collection holds exactly one entry.
            Assert.Single(scenarios[3].States);
        }

        [Fact]
        public void InternalVariableSetFeedsItsGetInTheSameRun()
        {
            var r = new Rig("BCI3", "1.0.0.0");
            var pump = new InternalVariable("Pump");
            r.Lm.Database.AddInternalVariable(pump);
            var x = r.In();
            // The internal variable shows up as an output named SignalName + "SET" and an input
            // named SignalName + "GET". The two are tied only by that name.
            r.Wire(x, r.Out(pump.SignalName + "SET"));
            var o = r.Out();
            r.Wire(r.In(pump.SignalName + "GET"), o);
            r.Start();
            // The conversion must have made exactly one GET schematic for the variable.
            Assert.Single(r.Ws.Schematics.OfType<InternalVariableGetSignal>());
            // The output follows x within the same run, without a tick of lag.
            Assert.Equal(new[] { true, false, true }, r.Ticks(x, o, true, false, true));
        }

        [Fact]
        public void SchemaEmulatorStepsTheSchemaInRealTime()
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate("Not", Rig.DOut, x);
            r.Start();
            var outId = r.Node<Node>(o).InputConnectors[0].Connection.UniqueId;
            using var emulator = new SchemaEmulator(r.Ws);
            emulator.StartSimulation(5);
            // Gives null while the emulator has no scenario to hand out.
            bool? Output() => emulator.GetScenarios(out var s) ? (bool)(DigitalSignal)s.Values.Single().Signals[outId] : null;
            bool WaitFor(bool value)
            {
                var watch = Stopwatch.StartNew();
                while (Output() != value && watch.ElapsedMilliseconds < 5000) Thread.Sleep(5);
                return Output() == value;
            }
            // A scenario is published once a run changes a signal; the first value only sets the signal up.
            emulator.UpdateInput(x.UniqueId, true);
            Thread.Sleep(300);
            Assert.False(emulator.GetScenarios(out _));
            emulator.UpdateInput(x.UniqueId, false);
            // Not of false is true, so the output must come on.
            Assert.True(WaitFor(true));
            emulator.UpdateInput(x.UniqueId, true);
            Assert.True(WaitFor(false));
            // GetInput returns the value most recently passed to UpdateInput.
            Assert.True((DigitalSignal)emulator.GetInput(x.UniqueId));
            // An id that belongs to no input is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => emulator.UpdateInput(Guid.NewGuid(), true));
        }

        [Fact]
        public void RecommendationsNameTheInputsThatTurnTheOutputOn()
        {
            var r = new Rig();
            IItem a = r.In(Rig.D1), b = r.In(Rig.D2), c = r.In(Rig.D3);
            var and = r.Op("And");
            r.Wire(a, and, 0).Wire(b, and, 1);
            // Builds Or(And(a, b), c).
            var o = r.Gate("Or", Rig.DOut, and, c);
            r.Start();
            var searcher = new RecommendationsSearcher(r.Lm, Bic.Units);
            var recommendations = searcher.GetRecommendationsToActivateOutput(r.Node<DigitalOutput>(o));
            // The output comes on either from c alone, which is listed first, or from a and b
            // together. Within a set, the order is not checked.
            Assert.Equal(2, recommendations.Count);
            Assert.Equal(new[] { c.UniqueId }, recommendations[0]);
            Assert.Equal(new[] { a.UniqueId, b.UniqueId }.OrderBy(g => g), recommendations[1].OrderBy(g => g));
        }

        [Fact]
        public void RecommendationsJoinTheBranchesThatAnAndNeeds()
        {
            var r = new Rig();
            IItem a = r.In(Rig.D1), b = r.In(Rig.D2), c = r.In(Rig.D3), d = r.In("BWE-ED2PTOEngaged");
            IItem n1 = r.Op("Not"), n2 = r.Op("Not"), or1 = r.Op("Or"), or2 = r.Op("Or");
            // Builds And(Or(Not a, b), Or(Not c, d)).
            r.Wire(a, n1).Wire(n1, or1, 0).Wire(b, or1, 1).Wire(c, n2).Wire(n2, or2, 0).Wire(d, or2, 1);
            var o = r.Gate("And", Rig.DOut, or1, or2);
            r.Start();
            var recommendations = new RecommendationsSearcher(r.Lm, Bic.Units).GetRecommendationsToActivateOutput(r.Node<DigitalOutput>(o));
            // Each set pairs one input from the first Or with one from the second, 2 × 2 = 4 sets.
            // Inputs behind a Not are named too. Sets are compared as sorted strings, so neither
            // the order within a set nor the order of the sets matters.
            var expected = new[] { (a, c), (a, d), (b, c), (b, d) }.Select(p => string.Join(",", new[] { p.Item1.UniqueId, p.Item2.UniqueId }.OrderBy(g => g)));
            Assert.Equal(expected.OrderBy(x => x), recommendations.Select(l => string.Join(",", l.OrderBy(g => g))).OrderBy(x => x));
        }
    }
}
