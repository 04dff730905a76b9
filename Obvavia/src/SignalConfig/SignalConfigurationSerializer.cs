/*
 * Encodes the signal configuration database into a flat byte list, the binary counterpart of the
 * JSON project. Serialize writes a four-byte header of per-kind counts, then one record per
 * configuration in the order input CAN, output CAN, input connected, output connected. Each record
 * starts with its CIDs, then the CAN or connected fields, then the parameters. Multi-byte integers
 * come from BitConverter and are reversed, which on a little-endian host puts the most significant
 * byte first. Counts and string lengths are single bytes, and Convert.ToByte throws
 * OverflowException above 255. That error, missing CIDs, and unsupported data types or methods all
 * throw, so no partial output is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;
using Ixrano.Message;
using Ixrano.SignalConfiguration;
using Ixrano.Units.Repository;

namespace Obvavia.SignalConfig
{
    internal class SignalConfigurationSerializer
    {
        private readonly IReadOnlySignalConfigurationDatabase _database;
        private readonly TraceCallback _traceCallback;

        public SignalConfigurationSerializer(IReadOnlySignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            this._database = database;
            // A null callback is replaced by a no-op, so the trace calls below need no null
            // checks.
            this._traceCallback = traceCallback ?? (line => { });
        }

        public IEnumerable<byte> Serialize()
        {
            // An empty database yields an empty list, not a header of four zero counts.
            if (!this._database.SignalConfigurations.Any())
            {
                this._traceCallback("No signal configurations to serialize");
                return new List<byte>();
            }

            this._traceCallback("Serializing Signal Configurations");

            // Taking the configurations from the keys of ItemsPerSignalConfiguration, rather than
            // from SignalConfigurations checked above, guarantees that the dictionary lookup in
            // SerializeMessageDefinitionInSignalConfiguration finds each one.
            var inputCanSignalConfigurations = this._database.ItemsPerSignalConfiguration.Keys.OfType<InputCanSignalConfiguration>().ToList();
            var outputCanSignalConfigurations = this._database.ItemsPerSignalConfiguration.Keys.OfType<OutputCanSignalConfiguration>().ToList();
            var inputConSignalConfigurations = this._database.ItemsPerSignalConfiguration.Keys.OfType<InputConnectedSignalConfiguration>().ToList();
            var outputConSignalConfigurations = this._database.ItemsPerSignalConfiguration.Keys.OfType<OutputConnectedSignalConfiguration>().ToList();

            var icanCount = inputCanSignalConfigurations.Count;
            var ocanCount = outputCanSignalConfigurations.Count;
            var iconCount = inputConSignalConfigurations.Count;
            var oconCount = outputConSignalConfigurations.Count;

            this._traceCallback("- Number of Input CAN signal configurations: " + icanCount);
            this._traceCallback("- Number of Output CAN signal configurations: " + ocanCount);
            this._traceCallback("- Number of Input Connected signal configurations: " + iconCount);
            this._traceCallback("- Number of Output Connected signal configurations: " + oconCount);

            var data = new List<byte>();

            // The header holds one count byte per kind, in the same order as the record groups
            // that follow, so the number of records in each group is known before reading them.
            data.Add(Convert.ToByte(icanCount));
            data.Add(Convert.ToByte(ocanCount));
            data.Add(Convert.ToByte(iconCount));
            data.Add(Convert.ToByte(oconCount));

            this._traceCallback("- Serializing Input CAN signal configurations");
            foreach (var signalConfiguration in inputCanSignalConfigurations)
            {
                // Checks run per record while bytes are being added; a failure throws out of
                // Serialize, and the list built so far is discarded.
                if (!signalConfiguration.MessageReceivedCid.HasValue)
                    throw new ArgumentException("MessageReceivedCid cannot be null.");

                if (!signalConfiguration.SignalStatusCid.HasValue)
                    throw new ArgumentException("SignalStatusCid cannot be null.");

                // For example, the bytes 0x34, 0x12 that BitConverter gives for 0x1234 on a
                // little-endian host are written as 0x12, 0x34. Both CIDs come before the source
                // address, which is appended as a single byte.
                data.AddRange(BitConverter.GetBytes(signalConfiguration.MessageReceivedCid.Value).Reverse());
                data.AddRange(BitConverter.GetBytes(signalConfiguration.SignalStatusCid.Value).Reverse());
                data.Add(signalConfiguration.SourceAddress);

                this.SerializeCanSignalConfiguration(signalConfiguration, data);
                this.SerializeMessageDefinitionInSignalConfiguration<Obvavia.LanguageModel.Inputs.MessageDefinedInput>(signalConfiguration, data);
            }

            this._traceCallback("- Serializing Output CAN signal configurations");
            foreach (var signalConfiguration in outputCanSignalConfigurations)
            {
                if (!signalConfiguration.TriggerCid.HasValue)
                    throw new ArgumentException("TriggerCid cannot be null.");

                // Output records start with only the trigger CID and have no address field, unlike
                // input CAN records.
                data.AddRange(BitConverter.GetBytes(signalConfiguration.TriggerCid.Value).Reverse());
                this.SerializeCanSignalConfiguration(signalConfiguration, data);
                this.SerializeMessageDefinitionInSignalConfiguration<Obvavia.LanguageModel.Outputs.MessageDefinedOutput>(signalConfiguration, data);
            }

            this._traceCallback("- Serializing Input Connected signal configurations");
            foreach (var signalConfiguration in inputConSignalConfigurations)
            {
                if (!signalConfiguration.MessageReceivedCid.HasValue)
                    throw new ArgumentException("MessageReceivedCid cannot be null.");

                // Connected records have no CAN fields; their Id and name follow the CID directly.
                data.AddRange(BitConverter.GetBytes(signalConfiguration.MessageReceivedCid.Value).Reverse());
                this.SerializeConnectedSignalConfiguration(signalConfiguration, data);
                this.SerializeMessageDefinitionInSignalConfiguration<Obvavia.LanguageModel.Inputs.MessageDefinedInput>(signalConfiguration, data);
            }

            this._traceCallback("- Serializing Output Connected signal configurations");
            foreach (var signalConfiguration in outputConSignalConfigurations)
            {
                if (!signalConfiguration.TriggerCid.HasValue)
                    throw new ArgumentException("TriggerCid cannot be null.");

                data.AddRange(BitConverter.GetBytes(signalConfiguration.TriggerCid.Value).Reverse());
                this.SerializeConnectedSignalConfiguration(signalConfiguration, data);
                this.SerializeMessageDefinitionInSignalConfiguration<Obvavia.LanguageModel.Outputs.MessageDefinedOutput>(signalConfiguration, data);
            }

            this._traceCallback($"Serialized {data.Count} bytes");

            return data;
        }

        private void SerializeCanSignalConfiguration(CanSignalConfiguration signalConfiguration, List<byte> data)
        {
            // The length byte counts characters. Encoding.ASCII writes one byte per character,
            // turning non-ASCII characters into '?', so the length matches the bytes written.
            // Names longer than 255 characters throw.
            data.Add(Convert.ToByte(signalConfiguration.Name.Length));
            data.AddRange(System.Text.Encoding.ASCII.GetBytes(signalConfiguration.Name));
            // Only the three lowest-order bytes of the PGN are kept, most significant first. On a
            // little-endian host, F1 FE 00 00 becomes F1 FE 00 after Take(3) and 00 FE F1 after
            // Reverse.
            data.AddRange(BitConverter.GetBytes(signalConfiguration.Pgn).Take(3).Reverse());

            byte options = 0;
            var firstParameter = signalConfiguration.MessageDefinition.Parameters.FirstOrDefault() as ParameterValue;
            // Bit 0 of the options byte marks little-endian data and is decided by the first
            // parameter alone. With no parameters, or a first parameter that is not a
            // ParameterValue, the byte stays 0.
            if (firstParameter != null && firstParameter.Scaling.ByteOrder == ByteOrder.LittleEndian)
            {
                options |= 1;
            }
            data.Add(options);

            data.AddRange(BitConverter.GetBytes(signalConfiguration.CycleTime).Reverse());
        }

        private void SerializeConnectedSignalConfiguration(ConnectedSignalConfiguration signalConfiguration, List<byte> data)
        {
            // The Id bytes are written as ToByteArray returns them, not reversed like the integer
            // fields.
            data.AddRange(signalConfiguration.Id.ToByteArray());
            data.Add(Convert.ToByte(signalConfiguration.Name.Length));
            data.AddRange(System.Text.Encoding.ASCII.GetBytes(signalConfiguration.Name));
        }

        /// <summary>
        /// Serializes the parameters of a <see cref="SignalConfiguration"/>'s <see cref="MessageDefinition"/> to binary
        /// format.
        /// </summary>
        /// <param name="signalConfiguration">The <see cref="SignalConfiguration"/> to serialize the parameters of.</param>
        /// <param name="data">The byte array where the output will be saved.</param>
        /// <typeparam name="T">The type of <see cref="IMessageDefinedInputOutput"/>'s to look at when serializing.</typeparam>
        private void SerializeMessageDefinitionInSignalConfiguration<T>(SignalConfiguration signalConfiguration, List<byte> data)
            where T : IMessageDefinedInputOutput
        {
            var messageDefinition = signalConfiguration.MessageDefinition;

            // Collects the identifiers of this configuration's items of kind T that are defined
            // from a parameter, in enumeration order. Each must fit a ushort, or Convert.ToUInt16
            // throws OverflowException.
            var identifiers = new Queue<ushort>(this._database.ItemsPerSignalConfiguration[signalConfiguration]
                .Where(item => item.IsDefinedFromParameter)
                .OfType<T>()
                .Select(i => Convert.ToUInt16(i.SignalIdentifier)));

            // The parameter count precedes the parameter records and must fit in one byte.
            data.Add(Convert.ToByte(messageDefinition.Parameters.Count));
            foreach (var parameter in messageDefinition.Parameters.OfType<ParameterValue>())
            {
                // Pairs the nth parameter with the nth identifier, so the item order must follow
                // the parameter order. Dequeue throws InvalidOperationException if the identifiers
                // run out, and spare identifiers are ignored.
                var cid = identifiers.Dequeue();
                this.SerializeParameter(parameter, cid, data);
            }
        }

        /// <summary>
        /// Serializes a <see cref="ParameterValue"/> to binary format.
        /// </summary>
        /// <param name="parameter">The <see cref="ParameterValue"/> to serialize.</param>
        /// <param name="cid">The associated cid of the signal parameter.</param>
        /// <param name="data">The byte array where the output will be saved.</param>
        private void SerializeParameter(ParameterValue parameter, ushort cid, List<byte> data)
        {
            // Record layout: CID (2 bytes), name length and ASCII name, constraint flag, byte
            // position then bit position, bit length (2 bytes), internal and physical type codes,
            // physical-to-internal method, internal-to-physical method, unit. Any change of order
            // must be matched on the reading side.
            data.AddRange(BitConverter.GetBytes(cid).Reverse());
            data.Add(Convert.ToByte(parameter.Name.Length));
            data.AddRange(System.Text.Encoding.ASCII.GetBytes(parameter.Name));

            // Only the presence of internal constraints is encoded, as 1 or 0; their content is
            // not written.
            byte hasInternalConstraints = (parameter.Scaling.InternalConstraints != null) ? (byte) 1 : (byte) 0;
            data.Add(hasInternalConstraints);

            data.Add(Convert.ToByte(parameter.Position.BytePosition));
            data.Add(Convert.ToByte(parameter.Position.BitPosition));

            // Assumes a StandardLength, as the JSON writer does. The bit length must fit a ushort
            // and is written most significant byte first.
            data.AddRange(BitConverter.GetBytes(Convert.ToUInt16((parameter.Length as StandardLength).BitLength)).Reverse());
            data.Add(DataTypeToByte(parameter.Scaling.InternalDataType));
            data.Add(DataTypeToByte(parameter.Scaling.PhysicalDataType));

            // Physical-to-internal comes first here, the reverse of the JSON property order.
            this.SerializeComputationalMethod(parameter.Scaling.PhysicalToInternalComputationalMethod, data);
            this.SerializeComputationalMethod(parameter.Scaling.InternalToPhysicalComputationalMethod, data);
            this.SerializeUnit(parameter.Scaling.Unit, data);
        }

        /// <summary>
        /// Converts an enum value of datatype Ixrano.Message.DataType to a compact byte value representation. 
        /// </summary>
        /// <param name="dataType">The data type to convert.</param>
        /// <returns>Byte data type.</returns>        
        private static byte DataTypeToByte(Ixrano.Message.DataType dataType)
        {
            // The codes are set here rather than taken from the enum's own values. Any other data
            // type throws, which aborts Serialize.
            switch (dataType)
            {
                case Ixrano.Message.DataType.Boolean: return 0;
                case Ixrano.Message.DataType.Int32: return 1;
                case Ixrano.Message.DataType.ByteField: return 2;

                default:
                    throw new ArgumentException("DataType of parameter is illegal. Only Bool, Int32 and Bytefield are valid.");
            }
        }

        /// <summary>
        /// Serializes a <see cref="ComputationalMethod"/> to binary format.
        /// </summary>
        /// <param name="method">The <see cref="ComputationalMethod"/> to serialize.</param>
        /// <param name="data">The byte array where the output will be saved.</param>
        private void SerializeComputationalMethod(ComputationalMethod method, List<byte> data)
        {
            if (method == null)
            {
                // A single 0 tag byte with no payload marks a missing method.
                data.Add(0);
                return;
            }

            if (method is LinearFormula linearMethod)
            {
                // Tag 1 is followed by three 4-byte ints, most significant byte first, in the
                // order coefficient, denominator constant, numerator constant: 13 bytes in all.
                data.Add(1);

                data.AddRange(BitConverter.GetBytes((int) linearMethod.Numerator.Coefficient).Reverse());
                data.AddRange(BitConverter.GetBytes((int) linearMethod.Denominator.Constant).Reverse());
                data.AddRange(BitConverter.GetBytes((int) linearMethod.Numerator.Constant).Reverse());
            }
            else if (method is BooleanTable booleanMethod)
            {
                // Tag 3 is followed by an interval count byte, then 11 bytes per interval (4-byte
                // lower limit, its type byte, 4-byte upper limit, its type byte, value byte), then
                // a default value byte. Two intervals take 1 + 1 + 22 + 1 = 25 bytes.
                data.Add(3);
                data.Add(Convert.ToByte(booleanMethod.Intervals.Count));

                foreach (BooleanInterval interval in booleanMethod.Intervals)
                {
                    data.AddRange(BitConverter.GetBytes(TypedValueCasts.AsInt32(interval.Range.LowerLimit.LimitValue).Value).Reverse());
                    data.Add(Convert.ToByte(interval.Range.LowerLimit.Type));
                    data.AddRange(BitConverter.GetBytes(TypedValueCasts.AsInt32(interval.Range.UpperLimit.LimitValue).Value).Reverse());
                    data.Add(Convert.ToByte(interval.Range.UpperLimit.Type));

                    data.Add(Convert.ToByte(interval.Value));
                }

                data.Add(Convert.ToByte(booleanMethod.DefaultIntervalValue));
            }
            else
            {
                // Methods other than LinearFormula and BooleanTable have no binary form and abort
                // the serialization.
                throw new ArgumentException($"The computational method {method.GetType()} is not supported", nameof(method));
            }
        }

        /// <summary>
        /// Serializes a <see cref="Ixrano.Units.Unit"/> to binary format.
        /// </summary>
        /// <param name="unit">The <see cref="Ixrano.Units.Unit"/> to serialize.</param>
        /// <param name="data">The byte array where the output will be saved.</param>
        private void SerializeUnit(Ixrano.Units.Unit unit, List<byte> data)
        {
            if (unit == null)
            {
                // A null unit is written as four zero bytes in place of an encoded unit.
                data.AddRange(Enumerable.Repeat<byte>(0, 4));
                return;
            }

            var unitEncoded = UnitRepository.EncodeUnit(unit);
            // The encoded unit bytes are appended as returned, with no length prefix.
            data.AddRange(unitEncoded);
        }
    }
}
