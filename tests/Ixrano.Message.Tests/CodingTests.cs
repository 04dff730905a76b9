/*
 * Checks the bit-level message coder: Encode turns typed physical values into bytes by a
 * MessageDefinition, and Decode turns bytes back into named physical values with validity and
 * unit. Definition, Values and Bytes form one matching fixture that SerializerTests reuses, so
 * changing one of them means changing the other two. Further cases cover integer encodings,
 * validity from internal constraints, and the exceptions for overflow, a wrong constant and data
 * that is too short.
 */
using System;
using System.Collections.Generic;
using Ixrano.Message;
using Ixrano.Message.Exceptions;
using Ixrano.Units.Repository;
using Xunit;
using MessageCoding = Ixrano.Message.Coding.Coding;

namespace Ixrano.Message.Tests
{
    public class CodingTests
    {
        /// <summary>
        /// Both limits are included, e.g. Closed(1, 3) takes 1, 2 and 3.
        /// </summary>
        private static Range Closed(uint lower, uint upper)
            => new Range(new Limit(LimitType.Closed, TypedValue.CreateUInt32(lower)), new Limit(LimitType.Closed, TypedValue.CreateUInt32(upper)));

        /// <summary>Linear formula (little endian), plain int (big endian), reserved byte, text table at a bit position, internal constant.</summary>
        internal static MessageDefinition Definition() => new MessageDefinition(new List<Parameter>
        {
            new ParameterValue("Speed", new Scaling(DataType.Float64, DataType.UInt32, Encoding.Default, ByteOrder.LittleEndian,
                UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt, new LinearFormula(new Numerator(0.5, -10))), new StandardLength(16)),
            new ParameterValue("Temp", new Scaling(DataType.Int32, DataType.Int32), new StandardLength(16)),
            new ParameterReserved(new StandardLength(8)),
            new ParameterValue("Mode", new Scaling(DataType.AsciiString, DataType.UInt32, internalToPhysicalComputationalMethod:
                new TextTable(null, false, new List<TextTableInterval> { new TextTableInterval("Off", null, Closed(0, 0)), new TextTableInterval("On", null, Closed(1, 3)) })),
                new StandardLength(4), new Position(5, 4)),
            new ParameterConstant(ConstantType.Internal, TypedValue.CreateUInt32(0xA5), new Scaling(DataType.UInt32, DataType.UInt32), new StandardLength(8)),
        });

        /// <summary>
        /// Only three values, since the reserved and constant parameters take no input; the order
        /// follows the value parameters.
        /// </summary>
        internal static readonly TypedValue[] Values = { TypedValue.CreateFloat64(100.0), TypedValue.CreateInt32(-2), TypedValue.CreateAsciiString("On") };
        /// <summary>
        /// Speed 100.0 through 0.5·x − 10 gives internal 220 = 0xDC, written little-endian in 16
        /// bits as DC 00; Temp −2 big-endian in 16 bits is FF FE; the reserved byte is 00; Mode
        /// "On" is written as 1, the lower limit of its range 1..3, at bit 4 of byte 5, giving
        /// 0x10; the internal constant adds A5.
        /// </summary>
        internal static readonly byte[] Bytes = { 0xDC, 0x00, 0xFF, 0xFE, 0x00, 0x10, 0xA5 };

        [Fact]
        public void Encode_WritesEachParameterKind()
            => Assert.Equal(Bytes, MessageCoding.Encode(Values, Definition()));

        [Fact]
        public void Decode_GivesPhysicalValuesBack()
        {
            var values = MessageCoding.Decode(Bytes, Definition());

            // Decode returns one PhysicalValue per value parameter only, skipping the reserved and
            // constant fields; Speed keeps its millivolt unit and Valid validity.
            Assert.Equal(new[]
            {
                new PhysicalValue("Speed", Values[0], Validity.Valid, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt),
                new PhysicalValue("Temp", Values[1]),
                new PhysicalValue("Mode", Values[2]),
            }, values);
        }

        /// <summary>
        /// Sign-magnitude −5 sets the top bit over 5 (0x85); ones' complement inverts 0x05 to 0xFA;
        /// packed BCD puts one digit per nibble (42 → 0x42); unpacked BCD puts one digit per byte
        /// (42 → 04 02), so it needs 16 bits.
        /// </summary>
        [Theory]
        [InlineData(DataType.Int32, Encoding.SignMagnitude, -5, 8, new byte[] { 0x85 })]
        [InlineData(DataType.Int32, Encoding.OnesComplement, -5, 8, new byte[] { 0xFA })]
        [InlineData(DataType.UInt32, Encoding.BcdPacked, 42, 8, new byte[] { 0x42 })]
        [InlineData(DataType.UInt32, Encoding.BcdUnpacked, 42, 16, new byte[] { 0x04, 0x02 })]
        public void Encodings_RoundTrip(DataType dataType, Encoding encoding, int value, uint bits, byte[] expected)
        {
            // Int32 for the signed encodings, UInt32 for BCD; the cast leaves 42 unchanged.
            var typedValue = dataType == DataType.Int32 ? TypedValue.CreateInt32(value) : TypedValue.CreateUInt32((uint)value);
            var definition = new MessageDefinition(new List<Parameter> { new ParameterValue("V", new Scaling(dataType, dataType, encoding), new StandardLength(bits)) });

            var bytes = MessageCoding.Encode(new[] { typedValue }, definition);

            Assert.Equal(expected, bytes);
            // Decoding the bytes must give back the exact typed value.
            Assert.Equal(typedValue, MessageCoding.Decode(bytes, definition)[0].TypedValue);
        }

        [Theory]
        [InlineData(149, Validity.Valid)]
        [InlineData(150, Validity.NotAvailable)]
        [InlineData(200, Validity.NotValid)]
        public void Decode_AppliesInternalConstraints(byte data, Validity expected)
        {
            // Valid range is 0 up to but excluding 200, and values from 150 upward are
            // NotAvailable: 149 is Valid, 150 NotAvailable, and 200 NotValid though it also lies
            // in the constraint's range, so being outside the valid range wins.
            var constraints = new ValueConstraints(
                new Range(new Limit(LimitType.Closed, TypedValue.CreateUInt32(0)), new Limit(LimitType.Open, TypedValue.CreateUInt32(200))),
                new List<Constraint> { new Constraint(new Range(new Limit(LimitType.Closed, TypedValue.CreateUInt32(150)), new Limit(LimitType.Infinite, null)), Validity.NotAvailable) });
            var definition = new MessageDefinition(new List<Parameter>
            {
                new ParameterValue("V", new Scaling(DataType.UInt32, DataType.UInt32, internalConstraints: constraints), new StandardLength(8))
            });

            Assert.Equal(expected, MessageCoding.Decode(new[] { data }, definition)[0].Validity);
        }

        [Fact]
        public void Encode_ValueOutOfRange_ThrowsEncodeException()
        {
            var definition = new MessageDefinition(new List<Parameter> { new ParameterValue("V", new Scaling(DataType.UInt32, DataType.UInt32), new StandardLength(8)) });

            // 256 needs nine bits, one more than the 8 defined; the overflow surfaces as the
            // OverflowException inside the EncodeException.
            var exception = Assert.Throws<EncodeException>(() => MessageCoding.Encode(new[] { TypedValue.CreateUInt32(256) }, definition));
            Assert.IsType<OverflowException>(exception.InnerException);
        }

        /// <summary>
        /// Same bytes as the fixture except the constant byte A4 instead of A5, so decoding rejects
        /// the message.
        /// </summary>
        [Fact]
        public void Decode_WrongConstant_ThrowsDecodeException()
            => Assert.Throws<DecodeException>(() => MessageCoding.Decode(new byte[] { 0xDC, 0x00, 0xFF, 0xFE, 0x00, 0x10, 0xA4 }, Definition()));

        [Fact]
        public void Decode_TooShortMessage_ThrowsDecodeException()
        {
            // Three bytes hold Speed and only the first byte of Temp; the failure is reported at
            // byte position 2, where Temp starts.
            var exception = Assert.Throws<DecodeException>(() => MessageCoding.Decode(new byte[] { 0xDC, 0x00, 0xFF }, Definition()));

            Assert.IsType<InvalidLengthException>(exception.InnerException);
            Assert.Equal(2u, exception.BytePositionInData);
        }
    }
}
