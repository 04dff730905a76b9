/*
 * Extension helpers that build a BIC schema by name for the model tests. Manager creates an
 * offline language manager for an ECU and version, defaulting to BCI2 1.3.0.0. Input, Output and
 * Op look up a definition by name in that manager's database and add it to the schema, and Wire
 * joins connectors by index. Simulate turns the manager's BIC workspace, with the RalsaviaSI
 * units, into a simulation workspace.
 */
using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Ixrano.Units;
using Ixrano.Units.Repository;
using Ralsavia.Model.Design;
using Ralsavia.Model.Simulation;
using LSchema = Obvavia.LanguageModel.ISchema;

namespace Ralsavia.Model.Tests
{
    /// <summary>Builds BIC schemas through 002's language manager, and the model workspaces over them.</summary>
    internal static class Bic
    {
        public static UnitSystem Units => UnitRepository.GetUnitSystem<RalsaviaSI>();

        public static ILanguageManager Manager(string ecu = "BCI2", string version = "1.3.0.0") =>
            new LanguageManagerFactory().CreateOfflineInstance(ecu, version);

        public static IItem Input(this LSchema s, ILanguageManager lm, string name) =>
            s.CreateAndAddItem(lm.Database.GetAllInputs().Single(i => i.Name == name));

        public static IItem Output(this LSchema s, ILanguageManager lm, string name) =>
            s.CreateAndAddItem(lm.Database.GetAllOutputs().Single(o => o.Name == name));

        public static IItem Op(this LSchema s, ILanguageManager lm, string name) =>
            s.CreateAndAddItem(lm.Database.GetAllOperators().First(o => o.Name == name));

        public static IItem Const(this LSchema s, int value, Unit unit)
        {
            var c = s.CreateAndAddConstant(value);
            // The unit goes on the constant's output connector so that it matches what it feeds,
            // for example ms for a timer delay or the input's unit for a compare.
            c.SetUnitForOutputConnector(unit);
            return c;
        }

        /// <summary>
        /// Connects output connector number output of from to input connector number input of to.
        /// Both default to 0.
        /// </summary>
        public static void Wire(this LSchema s, IItem from, IItem to, int input = 0, int output = 0) =>
            s.Connect(from.OutputConnectors[output], to.InputConnectors[input]);

        public static SimulationWorkspace Simulate(ILanguageManager lm) =>
            SimulationWorkspace.Create(BicWorkspace.Create(lm, Units));
    }
}
