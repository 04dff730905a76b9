/*
 * Extension helpers that build BIC schemas for tests by item name through an offline language
 * manager. Describe turns a schema into a sorted text of output trees, so that schemas built in
 * different managers can be compared. Lookups go through the manager's database, so each named
 * item must exist for the chosen ECU.
 */
using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using ISchema = Obvavia.LanguageModel.ISchema;

namespace Obvavia.Tests
{
    /// <summary>Builds schemas through the public language manager and describes them for comparison.</summary>
    internal static class TestSchemas
    {
        public static ILanguageManager Manager(string ecu, string version = "1.0.0.0") =>
            new LanguageManagerFactory().CreateOfflineInstance(ecu, version);

        /// <summary>
        /// Single throws unless exactly one input has the name; Operator below uses First, so
        /// duplicate operator names are tolerated there.
        /// </summary>
        public static IItem Input(this ISchema schema, ILanguageManager lm, string name) =>
            schema.CreateAndAddItem(lm.Database.GetAllInputs().Single(i => i.Name == name));

        public static IItem Output(this ISchema schema, ILanguageManager lm, string name) =>
            schema.CreateAndAddItem(lm.Database.GetAllOutputs().Single(o => o.Name == name));

        public static IItem Operator(this ISchema schema, ILanguageManager lm, string name) =>
            schema.CreateAndAddItem(lm.Database.GetAllOperators().First(o => o.Name == name));

        /// <summary>
        /// Connects output connector `output` of source to input connector `input` of destination.
        /// Input comes before output in the parameter list, so Wire(a, b, 1) feeds b's second
        /// input.
        /// </summary>
        public static IConnection Wire(this ISchema schema, IItem source, IItem destination, int input = 0, int output = 0) =>
            schema.Connect(source.OutputConnectors[output], destination.InputConnectors[input]);

        /// <summary>Each output with the tree of items that feeds it, e.g. "Out(And(A,B))".</summary>
        public static string Describe(ISchema schema) =>
            string.Join(";", schema.Items.OfType<IOutput>().Select(o => Describe((IItem)o)).OrderBy(s => s));

        /// <summary>
        /// Constants show their value and the unit of their first output, with empty brackets when
        /// that unit is null. Every other item must be an ILanguageItem to give its name.
        /// </summary>
        private static string Describe(IItem item)
        {
            var name = item is Obvavia.LanguageModel.Operators.IConstant c ? $"Constant={c.Value}[{item.OutputConnectors[0].Unit?.Name}]" : ((ILanguageItem)item).Name;
            // Items with no input connectors, such as signal inputs, end the recursion.
            if (item.InputConnectors.Length == 0) return name;
            return name + "(" + string.Join(",", item.InputConnectors.Select(DescribeInput)) + ")";
        }

        /// <summary>
        /// Unconnected inputs render as '_', so a missing wire changes the text.
        /// </summary>
        private static string DescribeInput(IConnector input) => input.IsConnected ? DescribeSource(input.ConnectedTo.Source) : "_";

        /// <summary>A function object's connector leads on through its opposite connector.</summary>
        private static string DescribeSource(IConnector source) =>
            source.OppositeConnector == null ? Describe(source.Parent)
            : source.Type == ConnectorType.ItemExternal ? "FO[" + DescribeInput(source.OppositeConnector) + "]"
            : "in(" + DescribeInput(source.OppositeConnector) + ")";
    }
}
