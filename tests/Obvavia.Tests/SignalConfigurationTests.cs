/*
 * Exercises signal configurations in an offline BCI3 language model. Adding a configuration
 * creates inputs with signal identifiers, and the tests check that these survive a binary
 * serialise/deserialise round trip, a checksummed JSON file, a failed merge and compilation into a
 * BIC program. Message builds synthetic message definitions, and InputCan builds one fixed input
 * CAN configuration from them. Describe flattens a database into one string so that two databases
 * can be compared with a single equality assertion. Each test creates its own managers through
 * TestSchemas.Manager.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrano.Message;
using Ixrano.SignalConfiguration;
using Ixrano.Units.Repository;
using Newtonsoft.Json;
using Obvavia;
using Obvavia.LanguageModel;
using Obvavia.SignalConfig;
using Xunit;

namespace Obvavia.Tests
{
    public class SignalConfigurationTests
    {
        /// <summary>
        /// Builds a message of `digital` one-bit Boolean parameters followed by `analogue` 16-bit
        /// Int32 parameters in km/h with a linear computational method. Digital parameter i goes to
        /// Position(i / 8, i % 8), so Switch10 lands at (1, 2). Analogue parameter i goes to
        /// Position(4 + 2 * i, 0), so Speed0 is at (4, 0) and Speed1 at (6, 0). The casts to
        /// Parameter let both sequences concatenate into one list.
        /// </summary>
        private static MessageDefinition Message(int digital, int analogue) =>
            new MessageDefinition(
                Enumerable.Range(0, digital).Select(i => (Parameter)new ParameterValue($"Switch{i}", new Scaling(DataType.Boolean, DataType.Boolean), new StandardLength(1), new Position((uint)i / 8, (uint)i % 8)))
                .Concat(Enumerable.Range(0, analogue).Select(i => (Parameter)new ParameterValue($"Speed{i}",
                    new Scaling(DataType.Int32, DataType.Int32, Encoding.Default, ByteOrder.LittleEndian, UnitRepository.GetUnitSystem<RalsaviaSI>().KilometresPerHour,
                        ComputationalMethodFactory.CreateLinear(1, -100, 10)),
                    new StandardLength(16), new Position(4 + 2 * (uint)i, 0))))
                .ToList());

        /// <summary>
        /// Input CAN configuration with one digital and one analogue parameter; the first test
        /// reads the three numbers back as Pgn, CycleTime and SourceAddress.
        /// </summary>
        private static InputCanSignalConfiguration InputCan(string name = "EngineInfo") =>
            new InputCanSignalConfiguration(name, Message(1, 1), 0xFEF1, 100, 0x21);

        /// <summary>
        /// Renders each configuration as Name:RuntimeTypeName:item=identifier,... and joins
        /// configurations with ';'. Two databases therefore compare equal only if names, concrete
        /// types, item names, signal identifiers and their order all match.
        /// </summary>
        private static string Describe(IReadOnlySignalConfigurationDatabase db) =>
            string.Join(";", db.ItemsPerSignalConfiguration.Select(kvp => kvp.Key.Name + ":" + kvp.Key.GetType().Name + ":" +
                string.Join(",", kvp.Value.Select(io => $"{io.Name}={io.SignalIdentifier}"))));

        [Fact]
        public void SignalConfigurationMakesInputsAndSerializesToBinaryAndBack()
        {
            var lm = TestSchemas.Manager("BCI3");
            var configuration = InputCan();
            lm.Database.AddSignalConfiguration(configuration);
            // The dictionary is keyed by the configuration instance just added, so the same object
            // must be used for the lookup.
            var inputs = lm.Database.ItemsPerSignalConfiguration[configuration].ToList();
            // The two-parameter message yields four inputs, and only the second of them is
            // analogue.
            Assert.Equal(4, inputs.Count);
            Assert.Equal(new[] { true, false, true, true }, inputs.Select(i => i.IsDigital));
            // The new inputs also appear in the database-wide input list.
            Assert.Contains(lm.Database.GetAllInputs(), i => i.Name == inputs[1].Name);

            // Binary round trip: the serialised configurations are read back into a separate
            // read-only database.
            var copy = lm.DeserializeSignalConfigurations(lm.SerializeSignalConfigurations());
            Assert.Equal(Describe(((ISignalConfigurationDatabase)lm.Database).AsReadonly()), Describe(copy));
            var copied = (InputCanSignalConfiguration)copy.SignalConfigurations.Single();
            // The CAN-specific fields survive the round trip; the u suffixes and the byte cast
            // make the tuple element types match the properties.
            Assert.Equal((0xFEF1u, 100u, (byte)0x21), (copied.Pgn, copied.CycleTime, copied.SourceAddress));

            ((ISignalConfigurationDatabase)lm.Database).LoadFrom(copy);
            // Loading the copy back into the live database must reproduce it exactly, identifiers
            // included.
            Assert.Equal(Describe(copy), Describe(((ISignalConfigurationDatabase)lm.Database).AsReadonly()));
        }

        [Fact]
        public void MergeThatRunsOutOfIdentifiersKeepsWhatWasThereAndFreesWhatItTook()
        {
            var lm = TestSchemas.Manager("BCI3");
            var shared = InputCan();
            // A second configuration of 20 digital signals that only lm holds; it must survive the
            // failed merge.
            var kept = new OutputCanSignalConfiguration("Lamps", Message(20, 0), 0xFF10, 50);
            lm.Database.AddSignalConfiguration(shared);
            lm.Database.AddSignalConfiguration(kept);
            // The other database shares the same configuration instance and adds one with 100
            // digital signals, enough for the merge to run out of identifiers.
            var other = TestSchemas.Manager("BCI3");
            other.Database.AddSignalConfiguration(shared);
            other.Database.AddSignalConfiguration(new OutputCanSignalConfiguration("Many", Message(100, 0), 0xFF11, 50));

            Assert.Throws<NotEnoughIdentifiersException>(() => ((ISignalConfigurationDatabase)lm.Database).MergeWith(((ISignalConfigurationDatabase)other.Database).AsReadonly()));

            // After the exception, lm holds exactly its two configurations in their original
            // order, so nothing from the other database was kept.
            Assert.Equal(new SignalConfiguration[] { shared, kept }, lm.Database.SignalConfigurations);
            // Adding 89 digital signals must not throw; the test relies on this needing the
            // identifiers that the failed merge had taken, so it checks that they were released.
            lm.Database.AddSignalConfiguration(new OutputCanSignalConfiguration("Rest", Message(89, 0), 0xFF12, 50));
        }

        [Fact]
        public void JsonFileIsParsedWithItsChecksumAndRefusedWhenChanged()
        {
            var lm = TestSchemas.Manager("BCI3");
            lm.Database.AddSignalConfiguration(InputCan());
            lm.Database.AddSignalConfiguration(new OutputCanSignalConfiguration("Lamps", Message(2, 0), 0xFF10, 50));
            // Three kinds of configuration, so the file covers input CAN, output CAN and connected
            // input configurations.
            lm.Database.AddSignalConfiguration(new InputConnectedSignalConfiguration("Crane", Message(1, 1), System.Guid.NewGuid()));
            var json = new SignalConfigurationJsonSerializer().Serialize(((ISignalConfigurationDatabase)lm.Database).AsReadonly());

            // With false a changed file is refused, and with true it is accepted, as the
            // assertions below show.
            IReadOnlySignalConfigurationDatabase Parse(string text, bool skip) =>
                SignalConfigurationJsonParser.ParseJsonFile(new JsonTextReader(new StringReader(text)), skip);

            var parsed = Parse(json, false);
            // Ordering on n != "EngineInfo" and then on n != "Lamps" puts the false keys first.
            // This gives EngineInfo, Lamps, Crane whatever order the parser returns.
            Assert.Equal(new[] { "EngineInfo", "Lamps", "Crane" }, parsed.SignalConfigurations.Select(c => c.Name).OrderBy(n => n != "EngineInfo").ThenBy(n => n != "Lamps"));
            // Serialising the parsed database gives back the identical text, checksum included.
            Assert.Equal(json, new SignalConfigurationJsonSerializer().Serialize(parsed));

            // Replace changes every occurrence of the name, so the content no longer matches the
            // stored checksum.
            var changed = json.Replace("EngineInfo", "EngineData");
            Assert.Throws<SignalConfigurationTamperedWithException>(() => Parse(changed, false));
            // With the check skipped the edited file parses, and the assertion expects the renamed
            // configuration to come first.
            Assert.Equal("EngineData", Parse(changed, true).SignalConfigurations.First().Name);
            // Version 1 is accepted, but the file lacks every other required property.
            Assert.Throws<PropertyNotFoundException>(() => Parse("{\"Version\":1}", true));
            // An unsupported version surfaces as an ObvaviaJsonParserException wrapping a
            // VersionErrorException, not as the inner type directly.
            Assert.IsType<VersionErrorException>(Assert.Throws<ObvaviaJsonParserException>(() => Parse("{\"Version\":2}", true)).InnerException);
        }

        [Fact]
        public void MoreThan24ConfigurationsOr64SignalsAreReportedByVerify()
        {
            var lm = TestSchemas.Manager("BCI3");
            // 24 output configurations with one analogue parameter each and distinct PGNs 0xFF00
            // to 0xFF17; these still verify.
            for (var i = 0; i < 24; i++)
            {
                lm.Database.AddSignalConfiguration(new OutputCanSignalConfiguration($"Out{i}", Message(0, 1), 0xFF00u + (uint)i, 100));
            }

            Assert.True(lm.VerifyBic());
            // A 25th configuration makes verification fail with exactly one program-level error,
            // code 35.
            lm.Database.AddSignalConfiguration(new OutputCanSignalConfiguration("Out24", Message(0, 1), 0xFF30, 100));
            Assert.False(lm.VerifyBic());
            Assert.Equal(new uint[] { 35 }, lm.Bic.Errors.Select(e => e.ErrorCode));

            // The list is materialised with ToList before removing, so the loop does not enumerate
            // the collection it changes. Removing two leaves 23, and Many brings the count back to
            // 24, so code 35 no longer applies.
            foreach (var configuration in lm.Database.SignalConfigurations.Take(2).ToList()) lm.Database.RemoveSignalConfiguration(configuration);
            lm.Database.AddSignalConfiguration(new OutputCanSignalConfiguration("Many", Message(42, 0), 0xFF31, 100));
            Assert.False(lm.VerifyBic());
            // Now only code 5 is reported, caused by the 42 added digital signals rather than by
            // the number of configurations.
            Assert.Equal(new uint[] { 5 }, lm.Bic.Errors.Select(e => e.ErrorCode));
        }

        [Fact]
        public void ProgramCarriesItsSignalConfigurationsAndMessageInputs()
        {
            var lm = TestSchemas.Manager("BCI3");
            var configuration = InputCan();
            lm.Database.AddSignalConfiguration(configuration);
            var schema = lm.Bic.CreateAndAddSchema();
            // The configuration's first item is digital (see the first test), and verification
            // passes with it driving BWE-ActivateEG1PTO.
            var received = schema.CreateAndAddItem(lm.Database.ItemsPerSignalConfiguration[configuration].First());
            schema.Connect(received.OutputConnectors[0], schema.Output(lm, "BWE-ActivateEG1PTO").InputConnectors[0]);
            Assert.True(lm.VerifyBic());

            var program = lm.CompileBic();
            // Compiling embeds the signal configurations in the program, so their byte count is
            // positive.
            Assert.True(program.NumberOfSignalConfigurationBytes > 0);
            var other = TestSchemas.Manager("BCI3");
            // A fresh manager rebuilt from the compiled bytes alone must recover both the
            // configurations and the schema.
            other.DecompileBicProgram(new BicProgramFactory().CreateInstance(program.CompleteBicProgram));
            Assert.Equal(Describe(((ISignalConfigurationDatabase)lm.Database).AsReadonly()), Describe(((ISignalConfigurationDatabase)other.Database).AsReadonly()));
            Assert.Equal(TestSchemas.Describe(schema), TestSchemas.Describe(other.Bic.Schemas.Single()));
        }
    }
}
