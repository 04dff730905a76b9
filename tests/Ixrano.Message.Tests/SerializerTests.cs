/*
 * Checks that Serializer turns a MessageDefinition into JSON and back without changing how
 * messages are coded. Definitions are compared by behaviour, encoding and decoding the CodingTests
 * fixture through both, not field by field. Further cases read hand-written JSON with
 * assembly-qualified $type names, refuse a type outside the message model, and get null for a
 * version newer than the latest.
 */
using System.Collections.Generic;
using Ixrano.Message.Serialization;
using Ixrano.Message.Serialization.Json;
using Xunit;
using MessageCoding = Ixrano.Message.Coding.Coding;

namespace Ixrano.Message.Tests
{
    public class SerializerTests
    {
        [Fact]
        public void SerializeThenDeserialize_KeepsTheDefinition()
        {
            var json = Serializer.Serialize(CodingTests.Definition());

            var definition = Serializer.Deserialize(json);

            // The restored definition must encode to the fixture bytes and decode like the
            // original, which also covers unit, validity and the text table.
            Assert.Equal(CodingTests.Bytes, MessageCoding.Encode(CodingTests.Values, definition));
            Assert.Equal(MessageCoding.Decode(CodingTests.Bytes, CodingTests.Definition()), MessageCoding.Decode(CodingTests.Bytes, definition));
        }

        [Fact]
        public void RoundTrip_KeepsByteFieldConstantAndMinMaxLengthWithoutMaximum()
        {
            // A ByteField constant followed by a zero-terminated string with a minimum length and
            // no maximum; after the round trip "ab" codes as 01 02, then 'a' 'b' and the
            // terminating 00, and decodes back without the terminator.
            var json = Serializer.Serialize(new MessageDefinition(new List<Parameter>
            {
                new ParameterConstant(ConstantType.Internal, TypedValue.CreateByteField(new List<byte> { 1, 2 }), new Scaling(DataType.ByteField, DataType.ByteField), new StandardLength(16)),
                new ParameterValue("S", new Scaling(DataType.AsciiString, DataType.AsciiString), new MinMaxLength { MinByteLength = 1, Termination = Termination.ValueZero }),
            }));

            var definition = Serializer.Deserialize(json);
            var bytes = MessageCoding.Encode(new[] { TypedValue.CreateAsciiString("ab") }, definition);

            Assert.Equal(new byte[] { 1, 2, (byte)'a', (byte)'b', 0 }, bytes);
            Assert.Equal(TypedValue.CreateAsciiString("ab"), MessageCoding.Decode(bytes, definition)[0].TypedValue);
        }

        [Fact]
        public void Deserialize_ReadsTypeNamesAsSignalConfigurationsWriteThem()
        {
            // Each polymorphic part is named by "$type" with type and assembly; the linear formula
            // has coefficient 2, constant 1 and denominator 1.
            const string json = "{\"Parameters\":[{\"$type\":\"Ixrano.Message.ParameterValue, Ixrano.Message\",\"Name\":\"P\"," +
                "\"Length\":{\"$type\":\"Ixrano.Message.StandardLength, Ixrano.Message\",\"BitLength\":8},\"Position\":{\"BitPosition\":0,\"BytePosition\":0}," +
                "\"Scaling\":{\"ByteOrder\":0,\"InternalDataType\":1,\"PhysicalDataType\":1,\"Encoding\":0,\"Unit\":null," +
                "\"InternalToPhysicalComputationalMethod\":{\"$type\":\"Ixrano.Message.LinearFormula, Ixrano.Message\",\"Numerator\":{\"Coefficient\":2,\"Constant\":1},\"Denominator\":{\"Constant\":1}}," +
                "\"PhysicalToInternalComputationalMethod\":null,\"InternalConstraints\":{\"ValidRange\":null,\"Constraints\":[]},\"PhysicalConstraints\":null}}]}";

            var definition = Serializer.Deserialize(json);

            // The raw byte 10 decodes to 2·10 + 1 = 21.
            Assert.Equal(TypedValue.CreateUInt32(21), MessageCoding.Decode(new byte[] { 10 }, definition)[0].TypedValue);
        }

        [Fact]
        public void Deserialize_RefusesForeignType()
        {
            // A framework type named in $type is refused, and the reason sits in the inner
            // exception.
            const string json = "{\"Parameters\":[{\"$type\":\"System.IO.FileInfo, System.IO.FileSystem\",\"fileName\":\"x\"}]}";

            var exception = Assert.Throws<MessageDefinitionSerializationException>(() => Serializer.Deserialize(json));
            Assert.Contains("is not allowed", exception.InnerException.Message);
        }

        /// <summary>
        /// A version one above LatestSerializationVersion is not understood and gives null rather
        /// than an exception.
        /// </summary>
        [Fact]
        public void Deserialize_UnknownVersion_ReturnsNull()
            => Assert.Null(Serializer.Deserialize(Serializer.Serialize(CodingTests.Definition()), Serializer.LatestSerializationVersion + 1));
    }
}
