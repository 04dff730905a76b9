/*
 * Checks what VerifyBic reports on items, connections and the schema of an offline BCI3 program.
 * It also checks how schemas refuse bad connections and derive connector signal types and units.
 * Codes collects the distinct, sorted error codes of any object that carries errors, so assertions
 * can test membership. Each test builds its schema by name through the TestSchemas helpers and
 * reads errors after calling VerifyBic.
 */
using System.Linq;
using Obvavia;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Xunit;
using ISchema = Obvavia.LanguageModel.ISchema;

namespace Obvavia.Tests
{
    public class VerifyTests
    {
        /// <summary>
        /// Distinct and ordered, so repeats of a code from several rules do not matter.
        /// </summary>
        private static uint[] Codes(IErrorInformation item) => item.Errors.Select(e => e.ErrorCode).Distinct().OrderBy(c => c).ToArray();

        [Fact]
        public void WrongSchemaReportsUnconnectedItemsAndSignalTypeAndUnitMismatches()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var temperature = schema.Input(lm, "BWE-AnalogueEngineCoolantTemperature");
            var load = schema.Input(lm, "BWE-AnalogueEngineLoad");
            var gt = schema.Operator(lm, "GreaterThan");
            var and = schema.Operator(lm, "And");
            schema.Wire(temperature, gt, 0);
            // The constant 5 carries a different unit from the temperature on GreaterThan's first
            // input, so this connection is flagged.
            var wrongUnit = schema.Wire(schema.CreateAndAddConstant(5), gt, 1);
            // An analogue load into And gives a signal-type mismatch on the connection; And's
            // second input stays free.
            var wrongType = schema.Wire(load, and, 0);

            Assert.False(lm.VerifyBic());
            // Assert.Subset checks that And's codes are among 1 and 8 only; it does not require
            // both.
            Assert.Subset(Codes(and).ToHashSet(), new uint[] { 1, 8 }.ToHashSet());
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ItemsOfDifferentSignalTypesConnected, Codes(wrongType));
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ItemsOfDifferentUnitsConnected, Codes(wrongUnit));
            // The unit error is reported on GreaterThan as well as on the connection.
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ItemsOfDifferentUnitsConnected, Codes(gt));
            // GreaterThan and And leave connectors free, and this is reported at schema level.
            Assert.Contains((uint)CommonBicLanguageErrorCodes.AllConnectorsAreNotConnected, Codes(schema));

            // Fixed schema verifies; errors of the earlier run are cleared.
            foreach (var item in schema.Items) schema.RemoveItem(item);
            var or = schema.Operator(lm, "Or");
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), or, 0);
            schema.Wire(schema.Input(lm, "BWE-EG2PTOEngaged"), or, 1);
            schema.Wire(or, schema.Output(lm, "BWE-ActivateEG1PTO"));
            // Every connector is now wired and the types match.
            Assert.True(lm.VerifyBic());
        }

        [Fact]
        public void LoopsAndPlaceholdersAreReported()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var or = schema.Operator(lm, "Or");
            var not = schema.Operator(lm, "Not");
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), or, 0);
            schema.Wire(or, not);
            // Not feeds back into Or's second input, closing a two-item loop with Or.
            schema.Wire(not, or, 1);
            // The placeholder stands alone and is flagged only for being a placeholder.
            var placeholder = schema.CreateAndAddPlaceholderLanguageItem();
            var multiply = schema.Operator(lm, "Multiply");
            schema.Wire(schema.Input(lm, "BWE-AnalogueEngineLoad"), multiply, 0);
            // Multiply's output wired to its own second input is a one-item loop; the connection
            // is flagged as well as the item.
            var selfLoop = schema.Wire(multiply, multiply, 1);

            Assert.False(lm.VerifyBic());
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, Codes(or));
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, Codes(not));
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ItemIsPlaceholder, Codes(placeholder));
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, Codes(multiply));
            Assert.Contains((uint)CommonBicLanguageErrorCodes.ObjectIsPartOfLoop, Codes(selfLoop));
        }

        [Fact]
        public void SchemaRefusesConnectionsThatDoNotLeadFromAnOutputToAFreeInput()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var a = schema.Input(lm, "BWE-EG1PTOEngaged");
            var not = schema.Operator(lm, "Not");
            var not2 = schema.Operator(lm, "Not");
            // Connect takes the source output first, so passing an input and then an output is
            // refused with null.
            Assert.Null(schema.Connect(not.InputConnectors[0], a.OutputConnectors[0]));
            Assert.NotNull(schema.Wire(a, not));
            // Not's only input is already taken, so a second source is refused.
            Assert.Null(schema.Wire(not2, not));
            var connection = not.InputConnectors[0].ConnectedTo;
            // Disconnect returns true the first time and false once the connection is gone.
            Assert.True(schema.Disconnect(connection));
            Assert.False(schema.Disconnect(connection));
            // Disconnecting also frees the source output.
            Assert.False(a.OutputConnectors[0].IsConnected);
        }

        [Fact]
        public void ConnectorUpdateStrategiesGiveSignalTypesAndUnits()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var branch = schema.Operator(lm, "Branch");
            // Branch has no signal type until something is connected to its input.
            Assert.Equal(SignalType.Unknown, branch.OutputConnectors[0].SignalType);
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), branch);
            // A digital source makes every Branch output digital.
            Assert.All(branch.OutputConnectors, c => Assert.Equal(SignalType.Digital, c.SignalType));

            var temperature = schema.Input(lm, "BWE-AnalogueEngineCoolantTemperature");
            var load = schema.Input(lm, "BWE-AnalogueEngineLoad");
            var multiply = schema.Operator(lm, "Multiply");
            schema.Wire(temperature, multiply, 0);
            // With only one input connected, Multiply's output unit is still null.
            Assert.Null(multiply.OutputConnectors[0].Unit);
            schema.Wire(load, multiply, 1);
            // Once both inputs are connected, the output unit's physical quantity is the product
            // of the two input quantities.
            var product = multiply.OutputConnectors[0].Unit.PhysicalQuantity;
            Assert.Equal(temperature.OutputConnectors[0].Unit.PhysicalQuantity * load.OutputConnectors[0].Unit.PhysicalQuantity, product);

            // Add takes the unit of the first connected input for all its inputs and its output.
            var add = schema.Operator(lm, "Add");
            schema.Wire(schema.Input(lm, "BWE-AnalogueEngineOilPressure"), add, 0);
            Assert.Equal(add.InputConnectors[0].Unit, add.InputConnectors[1].Unit);
            Assert.Equal(add.InputConnectors[0].Unit, add.OutputConnectors[0].Unit);
        }

        [Fact]
        public void OnlyIdenticalResistancePinsWithDifferentRangesAreReported()
        {
            var lm = TestSchemas.Manager("BCI3");
            var schema = lm.Bic.CreateAndAddSchema();
            var other = schema.Input(lm, "BWE-MasterAnalogueInput1Resistance");
            var low = schema.Input(lm, "BWE-MasterAnalogueInput2Resistance");
            // Two instances of the same resistance input; only low is switched to the Low range,
            // and high keeps its default.
            var high = schema.Input(lm, "BWE-MasterAnalogueInput2Resistance");
            ((Obvavia.LanguageModel.Inputs.IResistanceInputPin)low).ResistanceRange = Obvavia.LanguageModel.Inputs.ResistanceRange.Low;
            // The return value is ignored because only the per-pin errors are inspected.
            lm.VerifyBic();
            bool Reported(IItem pin) => pin.Errors.Any(e => e.ErrorCode == (uint)CommonBicLanguageErrorCodes.DifferentResistanceMeasurement);
            // The pin of another input is not reported, while both instances of input 2 are.
            Assert.Equal(new[] { false, true, true }, new[] { other, low, high }.Select(Reported));
        }
    }
}
