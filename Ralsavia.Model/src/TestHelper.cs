/*
 * Exposes public static wrappers over model constructors, factories and methods, including
 * internal ones such as Workspace.AddSchematic. Test code uses them to build workspaces,
 * schematics and schema states and to drive conversions and node updates directly.
 */
using Ralsavia.Model.Design;
using Ralsavia.Model.Schematics.BIC;
using Ralsavia.Model.Schematics.Simulation;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Ralsavia.Model.Simulation;
using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;
using System;

namespace Ralsavia.Model
{
    public class TestHelper
    {
        #region Bic schmatics
        /// <summary>
        /// Registers the schematic in the workspace and returns it; a duplicate id makes the
        /// workspace's dictionary throw.
        /// </summary>
        public static T AddSchematic<T>(T schematic, Workspace workspace) where T : ISchematic => workspace.AddSchematic(schematic);

        public static BicGate BicGate(IOperator op, Workspace ws) => new BicGate(op, ws);

        public static BicStatefulGate BicStatefulGate(IOperatorWithState op, Workspace ws) => new BicStatefulGate(op, ws);

        public static BicInput BicInput(IInput input, Workspace ws) => new BicInput(input, ws);

        public static BicOutput BicOutput(IOutput output, Workspace ws) => new BicOutput(output, ws);

        public static BicSchema BicSchema(ISchema schema, Workspace ws) => new BicSchema(schema, ws);

        #endregion

        #region Workspace helpers
        /// <summary>
        /// Builds a simulation workspace from an existing BIC workspace through
        /// SimulationWorkspace.Create.
        /// </summary>
        public static SimulationWorkspace CreateSimulationWorkspace(BicWorkspace ws) => SimulationWorkspace.Create(ws);

        public static BicWorkspace CreateBicWorkspace(Obvavia.ILanguageManager lm, UnitSystem us) => BicWorkspace.Create(lm, us);
        #endregion

        #region Simumlation Constructors
        public static Schematics.Simulation.Schema Schema(Guid id, Guid? parentId, SimulationWorkspace ws) => new Schematics.Simulation.Schema(id, parentId, ws);

        public static SchemaState SchemaState(Schematics.Simulation.Schema schema) => new SchemaState(schema);
        #endregion

        /// <summary>
        /// Forwards to StepwiseLinearConversion.ConvertInput unchanged; the point table and the
        /// units are interpreted there.
        /// </summary>
        public static Measure ConvertInput((int, int)[] points, Unit inputUnit, Unit outputUnit, Measure input) => StepwiseLinearConversion.ConvertInput(points, inputUnit, outputUnit, input);

        /// <summary>
        /// Runs a single node update against the given state with VisitOrder.None.
        /// </summary>
        public static void Update(Schematics.Simulation.Node node, SchemaState state) => node.Update(state, VisitOrder.None);
    }
}
