using System.Linq;
using Obvavia;
using Obvavia.Errors;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;
using Xunit;

namespace Obvavia.Tests
{
    public class InternalVariableTests
    {
        [Fact]
        public void InternalVariableGivesGetAndSetSignalsThatRoundTripThroughAProgram()
        {
            var lm = TestSchemas.Manager("BCI3");
            var pump = new InternalVariable("Pump");
            lm.Database.AddInternalVariable(pump);
            var items = lm.Database.ItemsPerInternalVariable[pump].ToList();
            // The variable yields exactly two items, named by its SignalName with GET and SET
            // added, in that order.
            Assert.Equal(new[] { pump.SignalName + "GET", pump.SignalName + "SET" }, items.Select(i => i.Name));
            // Both items use the variable's Cid as their signal identifier.
            Assert.All(items, i => Assert.Equal(pump.Cid.Value, i.SignalIdentifier));
            Assert.True(lm.Database.CheckIfPresentationNameAreTaken("Pump"));
            // "Pump" is already taken, so a new variable's name gets a 1 added.
            Assert.Equal("Pump1", lm.Database.CreateUniqueVersionOfPresentationName(new InternalVariable(), "Pump"));

            var schema = lm.Bic.CreateAndAddSchema();
            var set = schema.Output(lm, pump.SignalName + "SET");
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), set);
            var get = schema.Input(lm, pump.SignalName + "GET");
            // The connection returned here is checked for errors once the SET item is removed.
            var getConnection = schema.Wire(get, schema.Output(lm, "BWE-ActivateEG1PTO"));
            Assert.True(lm.VerifyBic());

            var other = TestSchemas.Manager("BCI3");
            other.DecompileBicProgram(new BicProgramFactory().CreateInstance(lm.CompileBic().CompleteBicProgram));
            Assert.Equal(pump.Cid, other.Database.InternalVariables.Single().Cid);
            Assert.Equal(TestSchemas.Describe(schema), TestSchemas.Describe(other.Bic.Schemas.Single()));

            // Without a SET item the program is invalid, and errors appear on the GET item and on
            // the connection leaving it.
            schema.RemoveItem(set);
            Assert.False(lm.VerifyBic());
            Assert.Contains(get.Errors, e => e.ErrorCode == (uint)CommonBicLanguageErrorCodes.InternalVariableSetItemMissingError);
            Assert.Contains(getConnection.Errors, e => e.ErrorCode == (uint)CommonBicLanguageErrorCodes.InternalVariableGetConnectionError);

            lm.Database.RemoveInternalVariable(pump);
            // Removing the variable also removes its GET input from the database.
            Assert.DoesNotContain(lm.Database.GetAllInputs(), i => i.Name == pump.SignalName + "GET");
        }

        [Fact]
        public void InternalVariableDeclaredAfterAnInstrumentOutputIsFoundWhenDecompiling()
        {
            var lm = TestSchemas.Manager("BCI3");
            var pump = new InternalVariable("Pump");
            lm.Database.AddInternalVariable(pump);
            var schema = lm.Bic.CreateAndAddSchema();
            // The instrument output is wired first, so the program holds it before the variable's
            // items.
            schema.Wire(schema.Input(lm, "BWE-EngineOilPressure"), schema.Output(lm, "BWE-MasterOut1"));
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), schema.Output(lm, pump.SignalName + "SET"));
            schema.Wire(schema.Input(lm, pump.SignalName + "GET"), schema.Output(lm, "BWE-ActivateEG1PTO"));
            Assert.True(lm.VerifyBic());

            var other = TestSchemas.Manager("BCI3");
            other.DecompileBicProgram(new BicProgramFactory().CreateInstance(lm.CompileBic().CompleteBicProgram));
            Assert.Equal(pump.Cid, other.Database.InternalVariables.Single().Cid);
            Assert.Equal(TestSchemas.Describe(schema), TestSchemas.Describe(other.Bic.Schemas.Single()));
        }
    }
}
