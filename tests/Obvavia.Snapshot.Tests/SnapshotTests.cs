/*
 * Tests snapshot decoding and message-definition generation against a schema that Rig builds and
 * compiles. Rig creates an offline language manager for one ECU version and adds inputs, stateful
 * operators and constants to one schema. It wires them into an Or that drives an output, then
 * verifies and compiles. Each test makes a new Rig, so the operator ids used in the hand-built
 * byte arrays always come from that test's own compiled schema. The decoder must map each decoded
 * value to the UniqueId of the item it belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Ixrano.Message;
using Ixrano.Units;
using Ixrano.Units.Repository;
using IUnit = Ixrano.Units.Interface.IUnit;
using Xunit;
using ISchema = Obvavia.LanguageModel.ISchema;

namespace Obvavia.Snapshot.Tests
{
    public class SnapshotTests
    {
        /// <summary>
        /// The constructor verifies before it compiles, and it fails the test with each item's
        /// errors if verification fails. Every item is created from a database entry, so the names
        /// used must exist for this ECU version.
        /// </summary>
        private sealed class Rig
        {
            public readonly ILanguageManager Lm = new LanguageManagerFactory().CreateOfflineInstance("BCI2", "1.3.0.0");
            public readonly ISchema S;
            /// <summary>
            /// These are the items whose decoded values the tests check. Toggle and
            /// PersistentToggle differ only in whether their state is persistent.
            /// </summary>
            public readonly IItem Engaged, Temperature, Toggle /* a PersistentSetReset left non-persistent */, PersistentToggle, Timer;

            public Rig()
            {
                S = Lm.Bic.CreateAndAddSchema();
                Engaged = Item(Lm.Database.GetAllInputs(), "BWE-EG1PTOEngaged");
                Temperature = Item(Lm.Database.GetAllInputs(), "BWE-AnalogueEngineCoolantTemperature");
                Toggle = Item(Lm.Database.GetAllOperators(), "PersistentSetReset");
                PersistentToggle = Item(Lm.Database.GetAllOperators(), "PersistentToggle");
                ((IPersistentOperator)PersistentToggle).IsPersistent = true;
                Timer = Item(Lm.Database.GetAllOperators(), "OnDelayTimer");
                var branch = Item(Lm.Database.GetAllOperators(), "Branch");
                var gt = Item(Lm.Database.GetAllOperators(), "GreaterThan");
                var or = (IOperator)Item(Lm.Database.GetAllOperators(), "Or");
                or.AddInputConnector();
                Wire(Engaged, branch);
                Wire(branch, Toggle); Wire(branch, PersistentToggle, 0, 1);
                Wire(Item(Lm.Database.GetAllInputs(), "BWE-EG2PTOEngaged"), Toggle, 1);
                // The limit constant uses the same unit as the temperature input's output
                // connector.
                Wire(Temperature, gt); Wire(Const(90000, (Unit)Temperature.OutputConnectors[0].Unit), gt, 1);
                // This constant gives the timer a delay of 500 ms.
                Wire(gt, Timer); Wire(Const(500, ((SI)UnitRepository.GetUnitSystem<RalsaviaSI>()).Millisecond), Timer, 1);
                Wire(Toggle, or); Wire(PersistentToggle, or, 1); Wire(Timer, or, 2);
                Wire(or, Item(Lm.Database.GetAllOutputs(), "BWE-ActivateEG1PTO"));
                // If verification fails, the message lists each item's errors as "name: message",
                // followed by the schema's own errors.
                Assert.True(Lm.VerifyBic(), string.Join("\n", S.Items.Where(i => i.HasErrors).SelectMany(i => i.Errors.Select(e => ((ILanguageItem)i).Name + ": " + e.Message)).Concat(S.Errors.Select(e => e.Message))));
                Lm.CompileBic();
            }

            /// <summary>
            /// This takes the first database entry with the given name and adds a new instance of
            /// it to the schema. First throws if the name is missing.
            /// </summary>
            private IItem Item(IEnumerable<IItem> items, string name) => S.CreateAndAddItem(items.First(i => ((ILanguageItem)i).Name == name));
            private IItem Const(int value, IUnit unit) { var c = S.CreateAndAddConstant(value); c.SetUnitForOutputConnector(unit); return c; }
            /// <summary>
            /// The argument order is input index, then output index, the reverse of the from and to
            /// order.
            /// </summary>
            private void Wire(IItem from, IItem to, int input = 0, int output = 0) => S.Connect(from.OutputConnectors[output], to.InputConnectors[input]);
        }

        /// <summary>
        /// Returns the four bytes of v in the machine's byte order, as BitConverter does.
        /// </summary>
        private static byte[] Le(uint v) => BitConverter.GetBytes(v);

        [Fact]
        public void SnapshotDecodesToValuesPerItem()
        {
            var r = new Rig();
            var id = (byte)((IOperatorWithState)r.Toggle).Id;
            // The bytes are laid out the way the decoder reads them, with operator ids taken from
            // the compiled Rig. The temperature word is 91500 with the top bit set, and the
            // decoder is expected to give back 91500.
            var data = new byte[] { 1, 3, 1, 1, 1, 0, 1 }
                .Concat(Le(91500u + 0x80000000u))
                .Concat(new byte[] { 0, id, 1, ((IOperatorWithState)r.PersistentToggle).Id, 0, ((IOperatorWithState)r.Timer).Id })
                .Concat(Le(250u)).ToArray();

            var values = new SchemaSnapshotDecoder().Decode(data, r.S);

            Assert.Equal(1, values[r.Engaged.UniqueId].TypedValue.AsInt32().Value);
            Assert.Equal(91500, values[r.Temperature.UniqueId].TypedValue.AsInt32().Value);
            Assert.Equal(1, values[r.Toggle.UniqueId].TypedValue.AsInt32().Value);
            Assert.Equal(0, values[r.PersistentToggle.UniqueId].TypedValue.AsInt32().Value);
            Assert.Equal(250, values[r.Timer.UniqueId].TypedValue.AsInt32().Value);
        }

        [Fact]
        public void VersionZeroSnapshotHasNoPersistentStatesAndOtherVersionsAreRefused()
        {
            var r = new Rig();
            var data = new byte[] { 0, 1, 1, 0, 0, ((IOperatorWithState)r.Toggle).Id, 1 };
            var values = new SchemaSnapshotDecoder().Decode(data, r.S);
            // Only Engaged and Toggle receive values, in that order, and no persistent operator
            // gets one.
            Assert.Equal(new[] { r.Engaged.UniqueId, r.Toggle.UniqueId }, values.Keys);
            // A snapshot starting with 2 is refused with NotSupportedException instead of being
            // decoded.
            Assert.Throws<NotSupportedException>(() => new SchemaSnapshotDecoder().Decode(new byte[] { 2, 0, 0, 0 }, r.S));
        }

        [Fact]
        public void MessageDefinitionListsInputsThenIdValuePairs()
        {
            var r = new Rig();
            var definition = MessageDefinitionGenerator.FromItems(r.S.Inputs, new byte[] { 0 }, new byte[0], new byte[] { 0 }, new byte[] { 1 });
            var parameters = definition.Parameters.Cast<ParameterValue>().ToList();
            // One parameter comes for each schema input in schema order, followed by three
            // Id/Value pairs.
            Assert.Equal(new[] { "BWE-EG1PTOEngaged", "BWE-AnalogueEngineCoolantTemperature", "BWE-EG2PTOEngaged", "Id", "Value", "Id", "Value", "Id", "Value" }, parameters.Select(p => p.Name));
            // Every Id is 8 bits. The first Value is 8 bits and the other two are 32.
            Assert.Equal(new uint[] { 8, 32, 8, 8, 8, 8, 32, 8, 32 }, parameters.Select(p => ((StandardLength)p.Length).BitLength));
            var temperature = parameters[1].Scaling;
            // The temperature is Int32 physically but UInt32 internally, in thousandths of a
            // degree Celsius.
            Assert.Equal((DataType.Int32, DataType.UInt32), (temperature.PhysicalDataType, temperature.InternalDataType));
            Assert.Equal(UnitRepository.GetUnitSystem<RalsaviaSI>().ThousandthOfADegreeCelcius, temperature.Unit);
        }
    }
}
