/*
 * Each test builds a small BIC schema through Rig, with one gate wired between named inputs or
 * constants and an output, starts the simulation and checks the output after one or more runs.
 * Timing tests choose a tick size so that delays come out in whole runs. Sequence tests set
 * inputs, run and read once per step, through Ticks or a Select that Assert.Equal enumerates. The
 * digital sample-and-hold test lays out its schematics by hand through TestHelper instead of using
 * Rig.
 */
using System;
using System.Linq;
using Obvavia.Graph;
using ConnectorUsage = Ralsavia.Model.ConnectorUsage;
using PossibleSignalType = Ralsavia.Model.PossibleSignalType;
using InputType = Ralsavia.Model.InputType;
using OutputType = Ralsavia.Model.OutputType;
using Obvavia.LanguageModel.Operators;
using Ixrano.Units;
using Ralsavia.Model.Schematics.Simulation;
using Ralsavia.Model.Simulation;
using Xunit;

namespace Ralsavia.Model.Tests
{
    public class SimulatorTests
    {
        [Theory]
        [InlineData("And", false, true, false)]
        [InlineData("And", true, true, true)]
        [InlineData("Or", false, false, false)]
        [InlineData("Or", false, true, true)]
        public void LogicGatesFollowTheirInputs(string op, bool a, bool b, bool expected)
        {
            var r = new Rig();
            IItem x = r.In(Rig.D1), y = r.In(Rig.D2), z = r.In(Rig.D3);
            var o = r.Gate(op, Rig.DOut, x, y);
            var no = r.Gate("Not", Rig.DOut, z);
            r.Start();
            // z gets the same value as x, so the Not gate's output can be checked against !a in
            // the same run.
            r.Set(x, a); r.Set(y, b); r.Set(z, a); r.Run();
            Assert.Equal(expected, r.D(o));
            Assert.Equal(!a, r.D(no));
        }

        [Theory]
        [InlineData("GreaterThan", 90000, false)]
        [InlineData("GreaterThan", 90001, true)]
        [InlineData("GreaterThanOrEqualTo", 90000, true)]
        [InlineData("LessThan", 89999, true)]
        [InlineData("LessThanOrEqualTo", 90001, false)]
        [InlineData("EqualTo", 90000, true)]
        [InlineData("NotEqualTo", 90000, false)]
        public void ComparesWeighTheInputAgainstAConstant(string op, int temperature, bool expected)
        {
            var r = new Rig();
            var t = r.In(Rig.A1);
            // The constant takes the input's unit so the two can be compared. At 90000,
            // GreaterThan is false and turns true one above it, at 90001.
            var o = r.Gate(op, Rig.DOut, t, r.Const(90000, Rig.UnitOf(t)));
            r.Start();
            r.Set(t, temperature); r.Run();
            Assert.Equal(expected, r.D(o));
        }

        [Theory]
        [InlineData("Add", 21000, 1500, 22500)]
        [InlineData("Subtract", 21000, 1500, 19500)]
        public void ArithmeticOnAnalogueSignals(string op, int a, int b, int expected)
        {
            var r = new Rig();
            var t = r.In(Rig.A1);
            // Worked numbers: 21000 + 1500 = 22500 and 21000 − 1500 = 19500.
            var o = r.Gate(op, Rig.AOut, t, r.Const(b, Rig.UnitOf(t)));
            r.Start();
            r.Set(t, a); r.Run();
            Assert.Equal(expected, r.A(o));
        }

        [Theory]
        [InlineData(-5, 0)]
        [InlineData(500, 50)]
        [InlineData(1500, 250)]
        [InlineData(9000, 400)]
        public void StepwiseLinearConversionInterpolatesBetweenPoints(int input, int expected)
        {
            var r = new Rig();
            var conv = r.Op("StepwiseLinearConversion");
            ((IStepwiseLinearConversionOperator)conv).DataPoints = new[] { (0, 0), (1000, 100), (2000, 400) };
            // A dimensionless constant feeds the conversion, so there is no input to set before
            // the single run.
            var o = r.Gate(conv, Rig.AOut, r.Const(input, Rig.One));
            r.Start();
            r.Run();
            Assert.Equal(expected, r.A(o));
        }

        [Fact]
        public void ConstantDrivesItsOutput()
        {
            var r = new Rig();
            var t = r.In(Rig.A1);
            // Both constants are given the input's unit, so 7 + 5 = 12 with no input being set.
            var o = r.Gate("Add", Rig.AOut, r.Const(7, Rig.UnitOf(t)), r.Const(5, Rig.UnitOf(t)));
            r.Start();
            r.Run();
            Assert.Equal(12, r.A(o));
        }

        [Fact]
        public void OnDelayTimerSwitchesOnAfterTheDelay()
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate("OnDelayTimer", Rig.DOut, x, r.Const(300, Rig.Ms));
            r.Start(100);
            // With a 300 ms delay and 100 ms ticks, the input rises at tick 1 and the output comes
            // on at tick 4. It goes off in the same run as the input drops.
            Assert.Equal(new[] { false, false, false, false, true, true, false }, r.Ticks(x, o, false, true, true, true, true, true, false));
        }

        [Theory]
        [InlineData(new[] { true, true, false, false, false }, new[] { true, true, true, true, false })]
        // A time run presets an input that is off as just gone off.
        [InlineData(new[] { false, false, false }, new[] { true, true, false })]
        public void OffDelayTimerFollowsItsInputOnAndHoldsAfterTheInputDrops(bool[] input, bool[] output)
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate("OffDelayTimer", Rig.DOut, x, r.Const(200, Rig.Ms));
            r.Start(100);
            Assert.Equal(output, r.Ticks(x, o, input));
        }

        [Fact]
        public void TimerRunsOnFromAStateDecodedWithoutUnit()
        {
            var r = new Rig();
            var x = r.In();
            var t = r.Op("Timer");
            var o = r.Gate(t, Rig.DOut, x, r.Const(500, Rig.Ms));
            r.Start(100);
            r.Set(x, true);
            // The state is given as a dimensionless 300 rather than in ms. The run must still
            // produce no error, and the 500 ms timer's output must be on.
            r.State.SetState(r.Node<Timer>(t), new Measure(Rig.One, 300));
            r.Run();
            Assert.Null(r.Signal(o).Error);
            Assert.True(r.D(o));
        }

        [Fact]
        public void TimerIsOnForItsTimeAfterTheRisingFlank()
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate("Timer", Rig.DOut, x, r.Const(200, Rig.Ms));
            r.Start(100);
            // With a 200 ms time, the output is on for ticks 1 and 2 after the rise and goes off
            // at tick 3, even though the input stays on.
            Assert.Equal(new[] { false, true, true, false, false }, r.Ticks(x, o, false, true, true, true, true));
        }

        [Fact]
        public void ASelfHoldingLoopDoesNotHangTheSimulator()
        {
            var r = new Rig();
            var x = r.In();
            var or = r.Op("Or");
            var o = r.Gate(or, Rig.DOut, x);
            // The Or's output is fed back into its own input 1. Start runs on a task so that a
            // hang fails after 5 s instead of blocking the test run.
            r.Wire(or, or, 1);
            Assert.True(System.Threading.Tasks.Task.Run(() => r.Start()).Wait(5000));
        }

        [Fact]
        public void PulseGeneratorPulsesAtItsPeriod()
        {
            var r = new Rig();
            var o = r.Gate("PulseGenerator", Rig.DOut, r.Const(1000, Rig.Ms));
            r.Start(500);
            // A 1000 ms period is two 500 ms ticks, and the output is high at runs 3 and 5.
            Assert.Equal(new[] { false, false, true, false, true }, Enumerable.Range(0, 5).Select(_ => { r.Run(); return r.D(o); }));
        }

        [Fact]
        public void PolledShortPulseRaisesHighPulseOnTheOutput()
        {
            var r = new Rig();
            var pg = r.Op("PulseGenerator");
            var o = r.Gate(pg, Rig.DOut, r.Const(200, Rig.Ms));
            r.Start(100);
            r.Run();
            // After one normal run, the generator's state is set to 200 ms with polled set, and
            // the next run must put a HighPulseException on the output's signal.
            r.State.SetState(r.Node<PulseGenerator>(pg), new Measure(Rig.Ms, 200), polled: true);
            r.Run();
            Assert.IsType<HighPulseException>(r.Signal(o).Error);
        }

        [Theory]
        [InlineData("SetReset")]
        [InlineData("PersistentSetReset")]
        public void SetResetLatchesUntilReset(string op)
        {
            var r = new Rig();
            IItem set = r.In(Rig.D1), reset = r.In(Rig.D2);
            var o = r.Gate(op, Rig.DOut, set, reset);
            r.Start();
            // Set latches the output on, it stays on with both inputs off, reset clears it, and
            // with set and reset both on, the output is off.
            var outs = new[] { (true, false), (false, false), (false, true), (false, false), (true, true) }
                .Select(v => { r.Set(set, v.Item1); r.Set(reset, v.Item2); r.Run(); return r.D(o); });
            Assert.Equal(new[] { true, true, false, false, false }, outs);
        }

        [Theory]
        [InlineData("Toggle")]
        [InlineData("PersistentToggle")]
        public void ToggleFlipsOnRisingFlanks(string op)
        {
            var r = new Rig();
            var x = r.In();
            var o = r.Gate(op, Rig.DOut, x);
            r.Start();
            // The output changes only when the input goes from false to true, at ticks 1, 4 and 6.
            // A level that stays high changes nothing.
            Assert.Equal(new[] { false, true, true, true, false, false, true }, r.Ticks(x, o, false, true, true, false, true, false, true));
        }

        [Fact]
        public void PushButtonTogglesOnItsSecondInput()
        {
            var r = new Rig();
            IItem a = r.In(Rig.D1), b = r.In(Rig.D2);
            var o = r.Gate("PersistentPushButtonToggle", Rig.DOut, a, b);
            r.Start();
            r.Set(a, true);
            // With a held on, each rise of b flips the output: on at tick 1 and off again at tick
            // 3.
            Assert.Equal(new[] { false, true, true, false }, r.Ticks(b, o, false, true, false, true));
        }

        /// <summary>002's sample-and-hold takes analogue signals only, so the digital one is laid out through TestHelper.</summary>
        [Fact]
        public void DigitalSampleAndHoldTakesTheInputOnTheSampleFlank()
        {
            var ws = Bic.Simulate(Bic.Manager());
            var schema = TestHelper.AddSchematic(TestHelper.Schema(Guid.NewGuid(), null, ws), ws);
            DigitalConnector Conn(Guid parent, ConnectorUsage u, SignalDirection d) =>
                TestHelper.AddSchematic(new DigitalConnector(Guid.NewGuid(), parent, u, d, PossibleSignalType.Digital, ws), ws);
            var gate = Guid.NewGuid();
            // The gate's three inputs are, in order, Implied, Sample and Default. inputs[i] below
            // is wired to gateIns[i].
            var gateIns = new[] { ConnectorUsage.Implied, ConnectorUsage.Sample, ConnectorUsage.Default }.Select(u => Conn(gate, u, SignalDirection.Input)).ToArray();
            var gateOut = Conn(gate, ConnectorUsage.Implied, SignalDirection.Output);
            var sh = TestHelper.AddSchematic(new DigitalSampleAndHold(gate, schema.UniqueId, new StateId(1, GateType.DigitalSampleAndHold), ws), ws);
            var inputs = gateIns.Select(target =>
            {
                var id = Guid.NewGuid();
                var c = Conn(id, ConnectorUsage.Implied, SignalDirection.Output);
                var n = TestHelper.AddSchematic(new DigitalInput(id, schema.UniqueId, "in", InputType.InputPin, ws), ws);
                TestHelper.AddSchematic(new Connection<DigitalSignal>(Guid.NewGuid(), schema.UniqueId, n, c, sh, target), ws);
                return c;
            }).ToArray();
            var outId = Guid.NewGuid();
            var outConn = Conn(outId, ConnectorUsage.Implied, SignalDirection.Input);
            TestHelper.AddSchematic(new Connection<DigitalSignal>(Guid.NewGuid(), schema.UniqueId, sh, gateOut, TestHelper.AddSchematic(new DigitalOutput(outId, schema.UniqueId, "out", OutputType.OutputPin, ws), ws), outConn), ws);
            var sim = new Simulator(ws);
            var state = sim.GetState(schema);
            // The Default input is held false, and it is what the output shows before any sample.
            state.SetSignal(inputs[2], false);
            var outs = new[] { (true, false), (true, true), (false, true), (false, false), (false, true) }
                .Select(v => { state.SetSignal(inputs[0], v.Item1); state.SetSignal(inputs[1], v.Item2); sim.Run(state); return (bool)(DigitalSignal)state.GetSignal(outConn); });
            // Value and sample per step: the first sample rise takes true. While sample stays
            // high, a new value of false is ignored and the output holds. The next rise, at step
            // 4, takes false.
            Assert.Equal(new[] { false, true, true, true, false }, outs);
        }

        [Fact]
        public void AnalogueSampleAndHoldKeepsTheSampledValue()
        {
            var r = new Rig();
            IItem t = r.In(Rig.A1), sample = r.In(Rig.D2);
            // The inputs are value t, sample and the default 20000.
            var o = r.Gate("PersistentSampleAndHold", Rig.AOut, t, sample, r.Const(20000, Rig.UnitOf(t)));
            r.Start();
            var outs = new[] { (5000, false), (5000, true), (7000, true), (7000, false) }
                .Select(v => { r.Set(t, v.Item1); r.Set(sample, v.Item2); r.Run(); return r.A(o); });
            // Before any sample the output is the default 20000. The sample rise takes 5000, the
            // later 7000 is ignored while sample stays high, and 5000 is still held after sample
            // drops.
            Assert.Equal(new[] { 20000, 5000, 5000, 5000 }, outs);
        }

        [Fact]
        public void BooleanSwitchSelectsTrueOrFalseCase()
        {
            var r = new Rig();
            IItem sel = r.In(Rig.D1), t = r.In(Rig.A1);
            // The inputs are selector, true case and false case. A selector of true passes t
            // (4200), and false passes the constant −1.
            var o = r.Gate("BooleanSwitch", Rig.AOut, sel, t, r.Const(-1, Rig.UnitOf(t)));
            r.Start();
            r.Set(t, 4200);
            r.Set(sel, true); r.Run();
            Assert.Equal(4200, r.A(o));
            r.Set(sel, false); r.Run();
            Assert.Equal(-1, r.A(o));
        }

        [Fact]
        public void AnalogueSwitchPicksTheInputOfTheSelectedPoint()
        {
            var r = new Rig();
            var t = r.In(Rig.A1);
            var u = Rig.UnitOf(t);
            var sw = r.Op("AnalogueSwitch");
            ((IAnalogueSwitchOperator)sw).DataPoints = new[] { 1, 2 };
            ((Obvavia.LanguageModel.IOperator)sw).AddInputConnector();
            // The selector constant 2 goes to connector 0, and −1, 10 and t go to connectors 1 to
            // 3. This needs the connector added above.
            var o = r.Gate(sw, Rig.AOut, r.Const(2, Rig.One), r.Const(-1, u), r.Const(10, u), t);
            r.Start();
            r.Set(t, 33); r.Run();
            // With selector 2, the output is t's 33, not either constant.
            Assert.Equal(33, r.A(o));
        }
    }
}
