using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using ISchema = Obvavia.LanguageModel.ISchema;
using Obvavia.Errors.Exceptions;
using Xunit;

namespace Obvavia.Tests
{
    public class RoundTripTests
    {
        [Theory]
        [InlineData("BCI1", "1.0.0.0")]
        [InlineData("BCI2", "1.3.0.0")]
        [InlineData("BCI3", "1.0.0.0")]
        public void CompiledProgramDecompilesToTheSameSchema(string ecu, string version)
        {
            var lm = TestSchemas.Manager(ecu, version);
            var schema = lm.Bic.CreateAndAddSchema();
            var a = schema.Input(lm, "BWE-EG1PTOEngaged");
            var b = schema.Input(lm, "BWE-EG2PTOEngaged");
            var and = schema.Operator(lm, "And");
            var not = schema.Operator(lm, "Not");
            var output = schema.Output(lm, "BWE-ActivateEG1PTO");
            schema.Wire(a, and, 0);
            schema.Wire(b, and, 1);
            schema.Wire(and, not);
            schema.Wire(not, output);
            // If verification fails, the message joins the schema's error messages.
            Assert.True(lm.VerifyBic(), string.Join("\n", schema.Errors.Select(e => e.Message)));
            var expected = TestSchemas.Describe(schema);

            // The first argument marks the program as not standard, and the second is the licence
            // serial number fingerprint, which the parsed header must carry.
            var program = lm.CompileBic(false, 0x12345678u);
            var parsed = new BicProgramFactory().CreateInstance(program.CompleteBicProgram);
            Assert.Equal(0x12345678u, parsed.LicenseSerialNumberFingerprint);
            Assert.Equal(program.Checksum, parsed.Checksum);
            Assert.Equal((ecu, version, false), (parsed.EcuName, parsed.EcuLanguageVersion, parsed.StandardProgram));
            // The program is padded with 0xFF to the size of the ECU's memory.
            Assert.Equal(2 * program.MaximumNumberOfBytesInCompleteProgram, program.CompleteBicProgram.Length);
            // The hex string is twice the byte count because each byte takes two characters.
            Assert.EndsWith("FFFF", program.CompleteBicProgram);

            var other = TestSchemas.Manager(ecu, version);
            other.DecompileBicProgram(parsed);
            Assert.Equal(expected, TestSchemas.Describe(other.Bic.Schemas.Single()));
        }

        [Theory]
        [InlineData("BCI3", "1.0.0.0")]
        [InlineData("BCI2", "1.3.0.0")]
        public void AnalogueSchemaWithStateOperatorsAndBranchesRoundTrips(string ecu, string version)
        {
            var lm = TestSchemas.Manager(ecu, version);
            // The cast to SI is needed to reach Millisecond from the Ralsavia system.
            var ms = ((Ixrano.Units.Repository.SI)Ixrano.Units.Repository.UnitRepository.GetUnitSystem<Ixrano.Units.Repository.RalsaviaSI>()).Millisecond;
            var schema = lm.Bic.CreateAndAddSchema();
            var temp = schema.Input(lm, "BWE-AnalogueEngineCoolantTemperature");
            var branch = schema.Operator(lm, "Branch");
            ((IOperator)branch).AddOutputConnector();
            // The temperature input's unit is used for the offset constant below.
            var mdc = lm.Database.GetAllInputs().Single(i => i.Name == "BWE-AnalogueEngineCoolantTemperature").OutputConnectors[0].Unit;
            var limit = schema.CreateAndAddConstant(90);
            // The limit is 90 in degrees Celsius, a different unit from the temperature it is
            // compared with.
            limit.SetUnitForOutputConnector(Ixrano.Units.Repository.UnitRepository.GetUnitSystem<Ixrano.Units.Repository.RalsaviaSI>().Celcius);
            var delay = schema.CreateAndAddConstant(500);
            delay.SetUnitForOutputConnector(ms);
            // The offset of -1000 is given in the input's own unit, so adding it needs no unit
            // scaling.
            var offset = schema.CreateAndAddConstant(-1000);
            offset.SetUnitForOutputConnector(mdc);
            var gt = schema.Operator(lm, "GreaterThan");
            var or = schema.Operator(lm, "Or");
            var sr = schema.Operator(lm, "PersistentSetReset");
            var timer = schema.Operator(lm, "OnDelayTimer");
            var add = schema.Operator(lm, "Add");
            var sw = schema.Operator(lm, "BooleanSwitch");
            var srBranch = schema.Operator(lm, "Branch");
            schema.Wire(temp, branch);
            schema.Wire(branch, gt, 0, 0);
            schema.Wire(limit, gt, 1);
            schema.Wire(gt, or, 0);
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), or, 1);
            schema.Wire(or, sr, 0);
            schema.Wire(schema.Input(lm, "BWE-EG2PTOEngaged"), sr, 1);
            schema.Wire(sr, srBranch);
            schema.Wire(srBranch, timer, 0, 0);
            schema.Wire(delay, timer, 1);
            schema.Wire(timer, schema.Output(lm, "BWE-ActivateEG1PTO"));
            // Wire takes the input index and then the output index. This line connects branch
            // output 1 to the adder's input 0.
            schema.Wire(branch, add, 0, 1);
            schema.Wire(offset, add, 1);
            schema.Wire(srBranch, sw, 0, 1);
            schema.Wire(add, sw, 1);
            schema.Wire(branch, sw, 2, 2);
            schema.Wire(sw, schema.Output(lm, "BWE-PresentIndoorTemperatureForDriverZone"));
            var verified = lm.VerifyBic();
            Assert.True(verified, string.Join("\n", schema.Items.Where(i => i.HasErrors).Select(i => ((ILanguageItem)i).Name + ": " + string.Join(",", i.Errors.Select(e => e.Message)))));
            var expected = TestSchemas.Describe(schema);

            var trace = new System.Collections.Generic.List<string>();
            // The callback collects compiler trace lines, and the last assertion searches them.
            lm.AddTraceCallback(trace.Add);
            var other = TestSchemas.Manager(ecu, version);
            other.DecompileBicProgram(new BicProgramFactory().CreateInstance(lm.CompileBic().CompleteBicProgram));
            Assert.Equal(expected, TestSchemas.Describe(other.Bic.Schemas.Single()));
            // The constant in degrees is scaled to the thousandths of the temperature it is compared with.
            Assert.Contains(trace, line => line.StartsWith("Inserting unit scaling command ScaleMult, power 3"));
        }

        [Fact]
        public void ProgramIdentifierIsKeptAndBrokenProgramsAreRefused()
        {
            var lm = TestSchemas.Manager("BCI2", "1.4.0.0");
            var schema = lm.Bic.CreateAndAddSchema();
            schema.Wire(schema.Input(lm, "BWE-EG1PTOEngaged"), schema.Output(lm, "BWE-ActivateEG1PTO"));
            var id = System.Guid.NewGuid();
            // This time the program is marked standard, with serial fingerprint 1 and a program
            // identifier, and all of these must come back when it is parsed.
            var hex = lm.CompileBic(true, 1u, id).CompleteBicProgram;
            var factory = new BicProgramFactory();
            // A leading "0x" is accepted and ignored.
            Assert.Equal(id, factory.CreateInstance("0x" + hex).ProgramIdentifier);
            Assert.True(factory.CreateInstance(hex).StandardProgram);

            // Changing the first byte to 01 gives an unknown header.
            Assert.Throws<UnknownBicProgramHeaderException>(() => factory.CreateInstance("01" + hex.Substring(2)));
            // Dropping one character leaves an odd-length hex string, which the factory refuses.
            Assert.Throws<DecompilationException>(() => factory.CreateInstance(hex.Substring(1)));
            // Forty hex characters, twenty bytes, are too few to parse.
            Assert.Throws<DecompilationException>(() => factory.CreateInstance(hex.Substring(0, 40)));
            // A cut program of a partly supported language version may use a feature that is not supported.
            var cut = factory.CreateInstance(hex.Substring(0, 2 * 40));
            Assert.Throws<PossibleUnsupportedFeatureDecompilationException>(() => TestSchemas.Manager("BCI2", "1.4.0.0").DecompileBicProgram(cut));
        }
    }
}
