/*
 * xUnit tests that build one small logic schema and check how each workspace kind represents it.
 * The schema is two inputs feeding an And gate, then a Not gate, then one output. It is checked as
 * mirrored by a BicWorkspace, converted for simulation, and rebuilt from a compiled program. The
 * design-workspace tests instead build nodes from the workspace's own catalogs and wire connectors
 * by hand. Every test creates its own manager or workspace, so no state carries over between
 * tests.
 */
using System;
using System.Linq;
using BD = Ralsavia.Model.Schematics.Design;
using Obvavia;
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics;
using Ralsavia.Model.Schematics.BIC;
using Ralsavia.Model.Simulation;
using Sim = Ralsavia.Model.Schematics.Simulation;
using Xunit;

namespace Ralsavia.Model.Tests
{
    public class WorkspaceTests
    {
        /// <summary>
        /// Returns the manager rather than the schema, so each test reaches the schema through
        /// whatever workspace or compiler it builds from the manager.
        /// </summary>
        private static ILanguageManager AndNotSchema()
        {
            var lm = Bic.Manager();
            var s = lm.Bic.CreateAndAddSchema();
            var and = s.Op(lm, "And");
            var not = s.Op(lm, "Not");
            // The input-pin indices 0 and 1 fill both of the And gate's inputs; the Not and the
            // output take the default pin.
            s.Wire(s.Input(lm, "BWE-EG1PTOEngaged"), and, 0);
            s.Wire(s.Input(lm, "BWE-EG2PTOEngaged"), and, 1);
            s.Wire(and, not);
            s.Wire(not, s.Output(lm, "BWE-ActivateEG1PTO"));
            return lm;
        }

        [Fact]
        public void BicWorkspaceMirrorsTheBicSchema()
        {
            var ws = BicWorkspace.Create(AndNotSchema(), Bic.Units);
            var schema = Assert.IsType<BicSchema>(ws.Schemas.Single());
            Assert.Equal(new[] { GateType.And, GateType.Not }, schema.Gates.Select(g => g.GateType).OrderBy(g => g));
            Assert.Equal(2, schema.Inputs.Count());
            // Four connections, one for each Wire call above: two inputs into And, And into Not,
            // and Not into the output.
            Assert.Equal(4, schema.Connections.Count());
            Assert.Equal("BCI2", ws.VersionInfo.ProductId);
        }

        [Fact]
        public void SimulationWorkspaceConvertsTheBicSchema()
        {
            var sim = Bic.Simulate(AndNotSchema());
            var schema = Assert.IsType<Sim.Schema>(sim.Schemas.Single());
            Assert.Single(schema.Gates.OfType<Sim.And>());
            Assert.Single(schema.Gates.OfType<Sim.Not>());
            Assert.Equal(2, schema.Inputs.OfType<Sim.DigitalInput>().Count());
            Assert.IsType<Sim.DigitalOutput>(schema.Outputs.Single());
        }
    
        [Fact]
        public void BicWorkspaceFromACompiledProgramHoldsTheDecompiledSchema()
        {
            // The program is compiled and then reloaded with a fresh manager, so these checks
            // cover only what comes back from the compiled form: the gate types and the output
            // name.
            var program = AndNotSchema().CompileBic(false, 0x1234u).CompleteBicProgram;
            var ws = BicWorkspace.CreateFromBicProgram(Bic.Manager(), Bic.Units, program);
            var schema = ws.Schemas.Single();
            Assert.Equal(new[] { GateType.And, GateType.Not }, schema.Gates.Select(g => g.GateType).OrderBy(g => g));
            Assert.Equal(new[] { "BWE-ActivateEG1PTO" }, schema.Outputs.Select(o => o.Name));
        }

        [Fact]
        public void OfflineDesignWorkspaceBuildsAndVerifiesASchema()
        {
            var ws = DesignWorkspace.CreateOffline("BCI2", "1.3.0.0", Bic.Units);
            Assert.True(ws.OfflineUsage);
            var s = ws.CreateSchema();
            var and = (BD.Gate)s.CreateNode(ws.AllGates.First(g => g.GateType == GateType.And));
            var a = s.CreateNode(ws.AllInputs.First(i => i.Name == Rig.D1));
            var b = s.CreateNode(ws.AllInputs.First(i => i.Name == Rig.D2));
            var o = s.CreateNode(ws.AllOutputs.First(i => i.Name == Rig.DOut));
            // Local helper that casts the interface connectors to the design connector type that
            // Connect takes.
            BD.Connector C(IConnector c) => (BD.Connector)c;
            s.Connect(C(a.OutputConnectors[0]), C(and.InputConnectors[0]));
            Assert.NotNull(s.Connect(C(and.OutputConnectors[0]), C(o.InputConnectors[0])));
            // With the And gate's second input still unwired, verification is expected to fail;
            // connecting b makes it pass.
            Assert.False(ws.VerifyBic());
            s.Connect(C(b.OutputConnectors[0]), C(and.InputConnectors[1]));
            Assert.True(ws.VerifyBic());
        }

        [Fact]
        public void DesignGatesKeepTheirConnectorGroupLimits()
        {
            var ws = DesignWorkspace.CreateOffline("BCI2", "1.3.0.0", Bic.Units);
            var s = ws.CreateSchema();
            var and = (BD.Gate)s.CreateNode(ws.AllGates.First(g => g.GateType == GateType.And));
            var not = (BD.Gate)s.CreateNode(ws.AllGates.First(g => g.GateType == GateType.Not));
            // The And gate starts with two inputs, and one implied connector raises that to three.
            // Removing it returns to two, and a further removal throws.
            and.AddInputConnector(ConnectorUsage.Implied);
            Assert.Equal(3, and.InputConnectors.Length);
            and.RemoveInputConnector(ConnectorUsage.Implied);
            Assert.Throws<Exception>(() => and.RemoveInputConnector(ConnectorUsage.Implied));
            // A Not gate accepts no extra input, and an And gate rejects a connector with Time
            // usage.
            Assert.Throws<Exception>(() => not.AddInputConnector(ConnectorUsage.Implied));
            Assert.Throws<Exception>(() => and.AddInputConnector(ConnectorUsage.Time));
            // Removing a node should also remove it from the workspace's lookup by unique id.
            Assert.True(s.RemoveNode(not));
            Assert.Null(ws.GetSchematic(not.UniqueId));
        }

        [Fact]
        public void DesignWorkspaceOfAnEcuOffersItsSignalsAndOperators()
        {
            // The third and fourth arguments restrict what the workspace offers: the test expects
            // exactly one input, one output and the two named gates.
            var ws = DesignWorkspace.Create("BCI2", "1.3.0.0", "0xF4EF, 0xF4C7", "And, Not", Bic.Units);
            Assert.False(ws.OfflineUsage);
            Assert.Equal(Rig.D1, ws.AvailableInputs.Single().Name);
            Assert.Equal(Rig.DOut, ws.AvailableOutputs.Single().Name);
            Assert.Equal(new[] { GateType.And, GateType.Not }, ws.AvailableGates.Select(g => g.GateType).OrderBy(g => g));
            // The four-argument overload, given this version string and an empty list, is expected
            // to throw the language-manager exception.
            Assert.Throws<Obvavia.Errors.Exceptions.BicLanguageManagerException>(() => DesignWorkspace.Create("BCI2", "1.3", "", Bic.Units));
        }
    }
}
