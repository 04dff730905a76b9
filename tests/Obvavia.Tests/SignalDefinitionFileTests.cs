/*
 * Checks that a digital signal whose Boolean physical value comes from a BooleanTable over an
 * Int32 raw value survives a binary round trip and then a JSON write and parse. The table's
 * default, its interval value and both limits must come back intact.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixrano.Message;
using Ixrano.SignalConfiguration;
using Newtonsoft.Json;
using Obvavia.SignalConfig;
using Xunit;

namespace Obvavia.Tests
{
    public class SignalDefinitionFileTests
    {
        [Fact]
        public void DigitalSignalWithABooleanTableIsSavedAsJsonAndReadBack()
        {
            // Raw values in [1, 3), closed below and open above, map to true; the default interval
            // value, asserted below, is false.
            var table = new BooleanTable(false, true, new List<BooleanInterval>
            {
                new BooleanInterval(true, new Range(new Limit(LimitType.Closed, TypedValue.CreateInt32(1)), new Limit(LimitType.Open, TypedValue.CreateInt32(3))))
            });
            var message = new MessageDefinition(new List<Parameter>
            {
                new ParameterValue("Crane", new Scaling(DataType.Int32, DataType.Boolean, Encoding.Default, ByteOrder.LittleEndian, null, table), new StandardLength(8), new Position(0, 0))
            });
            var lm = TestSchemas.Manager("BCI3");
            lm.Database.AddSignalConfiguration(new InputCanSignalConfiguration("CraneInfo", message, 0xFEF2, 100, 0x21));
            // The table as 002 makes it when it reads a program's signal configurations.
            var decompiled = lm.DeserializeSignalConfigurations(lm.SerializeSignalConfigurations());

            // The JSON is written from the binary round-trip result, not from the original
            // definition.
            var json = new SignalConfigurationJsonSerializer().Serialize(decompiled);
            var parsed = SignalConfigurationJsonParser.ParseJsonFile(new JsonTextReader(new StringReader(json)), false);

            var read = (BooleanTable)((ParameterValue)parsed.SignalConfigurations.Single().MessageDefinition.Parameters.Single()).Scaling.InternalToPhysicalComputationalMethod;
            var interval = read.Intervals.Single();
            // Checks the default, the interval's value, and both limit types and values in one
            // tuple.
            Assert.Equal((false, true, LimitType.Closed, 1, LimitType.Open, 3), (read.DefaultIntervalValue, interval.Value, interval.Range.LowerLimit.Type,
                TypedValueCasts.AsInt32(interval.Range.LowerLimit.LimitValue).Value, interval.Range.UpperLimit.Type, TypedValueCasts.AsInt32(interval.Range.UpperLimit.LimitValue).Value));
            // Writing the parsed database again yields the same JSON text.
            Assert.Equal(json, new SignalConfigurationJsonSerializer().Serialize(parsed));
        }
    }
}
