/*
 * Builds a signal configuration database from a packed binary stream by consuming bytes strictly
 * front to back from a queue. A four-byte header gives the counts of input CAN, output CAN, input
 * connected and output connected records, which then follow in that order. Each record kind reads
 * its own CID prefix, then a shared CAN or connected body, and both bodies end in a message
 * definition whose parameters carry scaling, computational method and unit blocks. Every read
 * removes bytes, so the call order inside each method is the wire layout, and reordering any read
 * shifts all later fields.
 */
using Obvavia.SignalConfig;
using Ixrano.Message;
using Ixrano.Message.Serialization;
using Ixrano.SignalConfiguration;
using Ixrano.Units;
using Ixrano.Units.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Obvavia.SignalConfig
{
    /// <summary>
    /// Holds no state, and each Deserialize call builds a fresh database, so one instance can be
    /// reused.
    /// </summary>
    internal class SignalConfigurationDeserializer
    {
        /// <summary>
        /// Deserializes the byte array from the signal config container project and returns a new populated SignalConfigurationDatabase
        /// </summary>
        public IReadOnlySignalConfigurationDatabase Deserialize(IEnumerable<byte> fullData, out int parsedBytes, TraceCallback traceCallback)
        {
            SignalConfigurationDatabase signalConfigDatabase = new SignalConfigurationDatabase(new SignalIdentifierFactory());

            // parsedBytes lets the caller find whatever follows the signal configurations in the
            // same buffer, because reading stops after the last counted record.
            DeserializeAndPopulateDatabase(fullData, signalConfigDatabase, out parsedBytes, traceCallback);

            return signalConfigDatabase;
        }

        private static void DeserializeAndPopulateDatabase(IEnumerable<byte> fullData, SignalConfigurationDatabase database, out int parsedBytes, TraceCallback traceCallback)
        {
            // Make sure a non-null callback exists
            traceCallback = traceCallback ?? (line => { return; });

            // Copying into a queue turns every later read into a consuming Dequeue. If bytes run
            // out mid-record, Queue.Dequeue throws InvalidOperationException and the caller never
            // receives parsedBytes.
            Queue<byte> data = new Queue<byte>(fullData);

            int bytesBeforeParsing = data.Count;

            traceCallback("Deserializing Signal Configurations");
            // The header has one count byte per record kind, so each kind holds at most 255
            // records, and a count of zero skips that section without reading further.
            byte[] counts = data.DequeueArray(4);

            traceCallback($"Number of Input CAN signal configurations: {counts[0]}");
            for (int i = 0; i < counts[0]; i++)
            {
                traceCallback($"- Properties for Input CAN Signal Configuration [{i}]");
                DeserializeInputCanSignalConfiguration(data, database, traceCallback);
            }

            traceCallback($"Number of Output CAN signal configurations: {counts[1]}");
            for (int i = 0; i < counts[1]; i++)
            {
                traceCallback($"- Properties for Output CAN Signal Configuration [{i}]");
                DeserializeOutputCanSignalConfiguration(data, database, traceCallback);
            }

            traceCallback($"Number of Input Connected signal configurations: {counts[2]}");
            for (int i = 0; i < counts[2]; i++)
            {
                traceCallback($"- Properties for Input Connected Signal Configuration [{i}]");
                DeserializeInputConnectedSignalConfiguration(data, database, traceCallback);
            }

            traceCallback($"Number of Output Connected signal configurations: {counts[3]}");
            for (int i = 0; i < counts[3]; i++)
            {
                traceCallback($"- Properties for Output Connected Signal Configuration [{i}]");
                DeserializeOutputConnectedSignalConfiguration(data, database, traceCallback);
            }

            int bytesAfterParsing = data.Count;
            // Only consumed bytes are counted: with 120 bytes supplied and 100 read, 20 stay in
            // the queue and 100 is reported. Trailing bytes are ignored, not rejected.
            parsedBytes = bytesBeforeParsing - bytesAfterParsing;
            traceCallback($"Finished deserializing signal configurations ({parsedBytes} bytes)");
        }

        /// <summary>
        /// An input CAN record is a message-received CID (2 bytes), a signal status CID (2), a
        /// source address (1), then the shared CAN body.
        /// </summary>
        private static void DeserializeInputCanSignalConfiguration(Queue<byte> data, SignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            // ID
            ushort msgRecvd = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);
            // Each two-byte CID is sent high byte first, and reversing it lets BitConverter read
            // it on a little-endian machine, e.g. bytes 12 34 give 0x1234.
            ushort status = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);

            // Source address
            byte sourceAddr = data.Dequeue();

            // The shared body must be read after the prefix fields. cidList holds one CID per
            // message definition parameter, in parameter order, and is handed to the database with
            // the signal.
            DeserializeCanSignalConfiguration(data, out string name, out uint pgn, out byte messageType, out uint cycleTime, out MessageDefinition messageDefinition, out List<ushort> cidList);

            InputCanSignalConfiguration signal = new InputCanSignalConfiguration(name, messageDefinition, pgn, cycleTime, sourceAddr)
            {
                MessageReceivedCid = msgRecvd,
                SignalStatusCid = status
            };

            traceCallback($"- - Message Received CID: {msgRecvd:X}");
            traceCallback($"- - Signal Status CID: {status:X}");
            traceCallback($"- - Name: {name}");
            traceCallback($"- - Source Address: {sourceAddr}");
            traceCallback($"- - PGN: {pgn}");
            traceCallback($"- - MessageType: {messageType}");
            traceCallback($"- - Cycle Time: {cycleTime}");
            traceCallback($"- - Number of MessageDefinition parameters: {messageDefinition.Parameters.Count}");

            database.AddSignalConfiguration(signal, cidList);
        }

        /// <summary>
        /// An output CAN record is a trigger CID (2 bytes) followed by the shared CAN body, with no
        /// status CID or source address.
        /// </summary>
        private static void DeserializeOutputCanSignalConfiguration(Queue<byte> data, SignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            // ID
            ushort trigger = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);

            DeserializeCanSignalConfiguration(data, out string name, out uint pgn, out byte messageType, out uint cycleTime, out MessageDefinition messageDefinition, out List<ushort> cidList);

            OutputCanSignalConfiguration signal = new OutputCanSignalConfiguration(name, messageDefinition, pgn, cycleTime)
            {
                TriggerCid = trigger
            };

            traceCallback($"- - Trigger CID: {trigger:X}");
            traceCallback($"- - Name: {name}");
            traceCallback($"- - PGN: {pgn}");
            traceCallback($"- - MessageType: {messageType}");
            traceCallback($"- - Cycle Time: {cycleTime}");
            traceCallback($"- - Number of MessageDefinition parameters: {messageDefinition.Parameters.Count}");

            database.AddSignalConfiguration(signal, cidList);
        }

        /// <summary>
        /// An input connected record is a message-received CID (2 bytes) followed by the shared
        /// connected body.
        /// </summary>
        private static void DeserializeInputConnectedSignalConfiguration(Queue<byte> data, SignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            // ID
            ushort msgRecvd = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);

            DeserializeConnectedSignalConfiguration(data, out string name, out MessageDefinition messageDefinition, out Guid id, out List<ushort> cidList);

            InputConnectedSignalConfiguration signal = new InputConnectedSignalConfiguration(name, messageDefinition, id)
            {
                MessageReceivedCid = msgRecvd
            };

            traceCallback($"- - Message Received CID: {msgRecvd:X}");
            traceCallback($"- - Name: {name}");
            traceCallback($"- - DefinitionId: {id}");
            traceCallback($"- - Number of MessageDefinition parameters: {messageDefinition.Parameters.Count}");

            database.AddSignalConfiguration(signal, cidList);
        }

        /// <summary>
        /// An output connected record is a trigger CID (2 bytes) followed by the shared connected
        /// body.
        /// </summary>
        private static void DeserializeOutputConnectedSignalConfiguration(Queue<byte> data, SignalConfigurationDatabase database, TraceCallback traceCallback)
        {
            // ID
            ushort trigger = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);

            DeserializeConnectedSignalConfiguration(data, out string name, out MessageDefinition msgDef, out Guid id, out List<ushort> cidList);

            OutputConnectedSignalConfiguration signalConfig = new OutputConnectedSignalConfiguration(name, msgDef, id)
            {
                TriggerCid = trigger
            };

            traceCallback($"- - Trigger CID: {trigger:X}");
            traceCallback($"- - Name: {name}");
            traceCallback($"- - DefinitionId: {id}");
            traceCallback($"- - Number of MessageDefinition parameters: {msgDef.Parameters.Count}");

            database.AddSignalConfiguration(signalConfig, cidList);
        }

        /// <summary>
        /// The CAN body is a name length byte and ASCII name, a 3-byte PGN, a message type byte, a
        /// 4-byte cycle time, then the message definition. The PGN is reversed and padded with a
        /// zero top byte, e.g. 01 F0 04 becomes 0x0001F004.
        /// </summary>
        private static void DeserializeCanSignalConfiguration(Queue<byte> data, out string name, out uint pgn, out byte messageType, out uint cycleTime, out MessageDefinition messageDefinition, out List<ushort> cidList)
        {
            // Name
            byte pNameLength = data.Dequeue();
            // A length byte of zero yields an empty name, and ASCII decoding turns bytes above 127
            // into '?'.
            byte[] pNameArr = data.DequeueArray(pNameLength);
            name = System.Text.Encoding.ASCII.GetString(pNameArr);

            // PGN (only the 3 lower bytes sent from container project, upper is always included in CAN ID)
            pgn = BitConverter.ToUInt32(data.DequeueArrayReverse(3).Concat(new byte[] { 0 }).ToArray(), 0);

            // Message Type
            messageType = data.Dequeue();

            // Cycle Time
            cycleTime = BitConverter.ToUInt32(data.DequeueArrayReverse(4), 0);

            // Bit 0 of the message type picks the byte order for every parameter of this record,
            // e.g. 0x03 gives LittleEndian and 0x02 gives BigEndian.
            ByteOrder byteOrder = (messageType & 0b_0001) > 0 ? ByteOrder.LittleEndian : ByteOrder.BigEndian;

            messageDefinition = DeserializeMessageDefinition(data, byteOrder, out cidList);
        }

        /// <summary>
        /// The connected body starts with a 16-byte GUID, read with the .NET layout in which the
        /// first three fields are little-endian. The name length byte and ASCII name follow, then
        /// the message definition.
        /// </summary>
        private static void DeserializeConnectedSignalConfiguration(Queue<byte> data, out string name, out MessageDefinition messageDefinition, out Guid id, out List<ushort> cidList)
        {
            // Guid
            Guid guid = new Guid(data.DequeueArray(16));
            id = guid;

            // Name
            byte nameLength = data.Dequeue();
            byte[] nameArr = data.DequeueArray(nameLength);
            name = System.Text.Encoding.ASCII.GetString(nameArr);

            // Connected bodies carry no message type byte, so big-endian is fixed here.
            messageDefinition = DeserializeMessageDefinition(data, ByteOrder.BigEndian, out cidList);
        }

        /// <summary>
        /// Reads a count byte and that many parameters. Each is laid out as CID (2), name length
        /// and ASCII name, options byte, x byte, y byte, value length (2) and a scaling block, and
        /// cidList[i] is the CID of Parameters[i].
        /// </summary>
        private static MessageDefinition DeserializeMessageDefinition(Queue<byte> data, ByteOrder byteOrder, out List<ushort> cidList)
        {
            cidList = new List<ushort>();

            // MessageDefinition
            byte numParams = data.Dequeue();
            MessageDefinition msgDef = new MessageDefinition(null);

            for (int i = 0; i < numParams; i++)
            {
                ushort cid = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);
                cidList.Add(cid);

                byte pNameLength = data.Dequeue();
                string pName = System.Text.Encoding.ASCII.GetString(data.DequeueArray(pNameLength));

                byte parameterOptions = data.Dequeue();
                byte xPos = data.Dequeue();
                byte yPos = data.Dequeue();
                ushort valueLength = BitConverter.ToUInt16(data.DequeueArrayReverse(2), 0);
                Scaling scaling = DeserializeScaling(data);
                // DeserializeScaling builds with BigEndian, so the record's byte order is applied
                // here afterwards.
                scaling.ByteOrder = byteOrder;

                // When bit 0 of the options byte is set, an empty constraint set is attached, e.g.
                // 0x01 attaches one and 0x00 leaves InternalConstraints as built.
                if ((parameterOptions & 0b_0001) > 0)
                {
                    scaling.InternalConstraints = new ValueConstraints(null, new List<Constraint>());
                }

                msgDef.Parameters.Add(new ParameterValue(pName, scaling, new StandardLength(valueLength), new Position(xPos, yPos)));
            }

            return msgDef;
        }

        /// <summary>
        /// A scaling block is a data type byte, a raw type byte, the value computational method,
        /// the quality computational method, then a 4-byte unit. The constructor takes raw before
        /// data type and quality before value, so wire order and argument order differ.
        /// </summary>
        private static Scaling DeserializeScaling(Queue<byte> data)
        {
            DataType dataType = ByteToDataType(data.Dequeue());
            DataType raw = ByteToDataType(data.Dequeue());

            ComputationalMethod valCompMeth = DeserializeComputationalMethod(data);
            ComputationalMethod qualCompMeth = DeserializeComputationalMethod(data);

            // Encoding is not on the wire, and this byte order is replaced by the caller after
            // construction.
            const Encoding Encoding = Encoding.Default;
            const ByteOrder ByteOrder = ByteOrder.BigEndian;

            Unit unit = DeserializeUnit(data);

            return new Scaling(raw, dataType, Encoding, ByteOrder, unit, qualCompMeth, valCompMeth);
        }

        /// <summary>
        /// Maps 0 to Boolean, 1 to Int32 and 2 to ByteField; any other code throws and abandons the
        /// whole deserialization.
        /// </summary>
        private static DataType ByteToDataType(byte b)
        {
            switch (b)
            {
                case 0b_0000:
                    return DataType.Boolean;

                case 0b_0001:
                    return DataType.Int32;

                case 0b_0010:
                    return DataType.ByteField;

                default:
                    throw new ArgumentException("Cannot decode DataType from byte.");
            }
        }

        /// <summary>
        /// Reads a type byte, then a payload for that type. Type 0 reads nothing more and yields
        /// null, 1 reads three big-endian Int32 values, and 3 reads an interval table; any other
        /// code, including 2, throws.
        /// </summary>
        private static ComputationalMethod DeserializeComputationalMethod(Queue<byte> data)
        {
            byte type = data.Dequeue();

            switch (type)
            {
                // None
                case 0b_0000:
                    return null;

                // Linear
                case 0b_0001:
                    int numer = BitConverter.ToInt32(data.DequeueArrayReverse(4), 0);
                    int denom = BitConverter.ToInt32(data.DequeueArrayReverse(4), 0);
                    int offset = BitConverter.ToInt32(data.DequeueArrayReverse(4), 0);

                    // The wire order is numerator, denominator, offset, but the factory takes
                    // numerator, offset, denominator.
                    return ComputationalMethodFactory.CreateLinear(numer, offset, denom);

                // Interval
                case 0b_0011:
                    // Each interval takes 11 bytes (lower limit 4, lower type 1, upper limit 4,
                    // upper type 1, value 1), so one interval with the count and trailing byte
                    // uses 13 bytes after the type byte.
                    byte numIntervals = data.Dequeue();
                    List<BooleanInterval> intervals = new List<BooleanInterval>();

                    for (int i = 0; i < numIntervals; i++)
                    {
                        int lowerLimit = BitConverter.ToInt32(data.DequeueArrayReverse(4), 0);
                        // The limit type is cast straight from the byte, so wire values follow the
                        // LimitType numbering.
                        LimitType lowerInclusive = (LimitType)data.Dequeue();
                        int upperLimit = BitConverter.ToInt32(data.DequeueArrayReverse(4), 0);
                        LimitType upperInclusive = (LimitType)data.Dequeue();

                        // Convert.ToBoolean treats any nonzero byte as true.
                        bool intervalValue = Convert.ToBoolean(data.Dequeue());

                        Ixrano.Message.Range range = new Ixrano.Message.Range(new Limit(lowerInclusive, TypedValue.CreateInt32(lowerLimit)), new Limit(upperInclusive, TypedValue.CreateInt32(upperLimit)));

                        intervals.Add(new BooleanInterval(intervalValue, range));
                    }

                    // The byte after the intervals becomes the table's first constructor argument,
                    // and the second is fixed to true.
                    return new BooleanTable(Convert.ToBoolean(data.Dequeue()), true, intervals);
            }

            throw new ArgumentException("Computational method unknown or not supported.");
        }

        private static Unit DeserializeUnit(Queue<byte> data)
        {
            byte[] encodedUnit = data.DequeueArray(4);

            // NONE unit
            if (encodedUnit[0] == 0b_00000000 && encodedUnit[1] == 0b_00000000 && encodedUnit[2] == 0b_00000000 && encodedUnit[3] == 0b_00000000)
                return null;

            // Decoding failures are rewrapped as ArgumentException with the original as inner
            // exception, matching this class's other format errors.
            try
            {
                return UnitRepository.DecodeUnit(encodedUnit);
            }
            catch (Exception ex)
            {
                throw new ArgumentException("Cannot decode unit.", ex);
            }
        }
    }
}
