/*
 * Turns an internal typed value into the bits coded into a message, choosing a loader by data type
 * and, for integers, by encoding. Numbers are first laid out as byte lists through explicit-layout
 * unions, digit strings become BCD nibbles, and byte fields and ASCII strings are checked, padded
 * or terminated to fit the given length. Most paths end in LoadByteFieldInternal, which trims the
 * bytes to the bit length and emits each byte least significant bit first, in a byte sequence set
 * by the byte order. The finished list becomes a BitArray whose index 0 is the list's first bit,
 * and length or range checks throw InvalidLengthException or OverflowException before any bits are
 * produced.
 */
namespace Ixrano.Message.Coding
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Exceptions;

    internal class InternalToCodedValueConverter
    {
        public static BitArray Convert(TypedValue internalValue, Length length, Encoding encoding, ByteOrder byteOrder)
        {
            var bitsAndBytes = LoadInternalValue(internalValue, length, encoding, byteOrder);

            // The BitArray takes the bools in list order, so index 0 is the first bit the loader
            // produced.
            return new BitArray(bitsAndBytes.ToArray());
        }

        /// <summary>
        /// A zero field of exactly BitLength bits; BitArray(int) starts with every bit false.
        /// </summary>
        public static BitArray CreateCodedValueWithAllZeros(Length length)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only create all zero bit array with standard length.");
            }

            var bitLength = standardLength.BitLength;

            return new BitArray((int)bitLength);
        }

        private static List<bool> LoadInternalValue(TypedValue internalValue, Length length, Encoding encoding, ByteOrder byteOrder)
        {
            if (internalValue == null)
            {
                throw new ArgumentNullException(nameof(internalValue));
            }

            if (length == null)
            {
                throw new ArgumentNullException(nameof(length));
            }

            // Only integers look at the encoding; byte fields and ASCII strings ignore the byte
            // order and always use LoadByteFieldInternal's default.
            switch (internalValue.DataType)
            {
                case DataType.Boolean:
                    return LoadBoolean(internalValue.AsBoolean().Value, length, byteOrder);
                case DataType.UInt32:
                    return LoadUInt32(internalValue.AsUInt32().Value, length, encoding, byteOrder);
                case DataType.Int32:
                    return LoadInt32(internalValue.AsInt32().Value, length, encoding, byteOrder);
                case DataType.Float32:
                    return LoadFloat32(internalValue.AsFloat32().Value, length, byteOrder);
                case DataType.Float64:
                    return LoadFloat64(internalValue.AsFloat64().Value, length, byteOrder);
                case DataType.ByteField:
                    return LoadByteField(internalValue.AsByteField().Value, length);
                case DataType.AsciiString:
                    return LoadAsciiString(internalValue.AsAsciiString().Value, length);
                default:
                    throw new DataTypeException(internalValue.DataType, "Can't load internal value with given data type.");
            }
        }

        private static List<bool> LoadBoolean(bool input, Length length, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for 32-bit unsigned integer with standard length.");
            }

            var bitLength = standardLength.BitLength;
            // One byte per started 8 bits, so 1 bit gives 1 byte and 9 bits give 2. The flag goes
            // into the last byte, which the big-endian reversal in LoadByteFieldInternal moves to
            // the front, making the flag bit 0.
            var singleByte = new byte[bitLength % 8 == 0 ? bitLength / 8 : bitLength / 8 + 1];
            singleByte[singleByte.Length - 1] = System.Convert.ToByte(input);

            return LoadByteFieldInternal(singleByte.ToList(), bitLength, byteOrder);
        }

        private static List<bool> LoadUInt32(uint input, Length length, Encoding encoding, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for 32-bit unsigned integer with standard length.");
            }

            switch (encoding)
            {
                case Encoding.Default:
                    return LoadUInt32Default(input, standardLength, byteOrder);
                case Encoding.BcdPacked:
                    return LoadUInt32BcdPacked(input, standardLength, byteOrder);
                case Encoding.BcdUnpacked:
                    return LoadUInt32BcdUnpacked(input, standardLength, byteOrder);
                default:
                    throw new UnsupportedEncodingException(encoding, DataType.UInt32);
            }
        }

        private static List<bool> LoadUInt32Default(uint input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            if (bitLength > 32 || bitLength < 1)
            {
                throw new InvalidLengthException("Can't load bit array for 32-bit unsigned integer with a given bit length shorter than 1 or longer than 32.");
            }

            // Largest value that fits, with 32 - BitLength zero bits shifted in from the top; for
            // example, 12 bits gives 0xFFF (4095). The 1..32 check keeps the shift count in range.
            var max = 0xFFFFFFFF >> (32 - (int)bitLength);

            OverflowIfOutsideLimits(input, 0, max);

            // The low BitLength bits of these bytes are all LoadByteFieldInternal keeps, and the
            // overflow check ensures they hold the whole value.
            return LoadByteFieldInternal(Integer32UnionToByteList(new Integer32Union { Unsigned = input }), bitLength, byteOrder);
        }

        private static List<bool> LoadUInt32BcdPacked(uint input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            // Packed BCD stores one digit per nibble; a length of 0 passes this check but fails
            // the digit-count check below.
            if (bitLength % 4 != 0)
            {
                throw new InvalidLengthException("Can't load bit array for BCD packed 32-bit unsigned integer with a given bit length that's not a number of even nibbles.");
            }

            // One nibble per decimal digit: 123 in 16 bits pads to "0123", while 12345 needs 20
            // bits and is rejected in 16.
            var internalValue = input.ToString(CultureInfo.InvariantCulture);

            if (internalValue.Length * 4 > bitLength)
            {
                throw new InvalidLengthException("Can't load bit array for BCD packed 32-bit unsigned integer when the length of the internal value is longer than the given bit length.");
            }

            return LoadStringBcdPacked(internalValue.PadLeft((int)bitLength / 4, '0'), standardLength, byteOrder);
        }

        private static List<bool> LoadUInt32BcdUnpacked(uint input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            // Unpacked BCD spends a whole byte per digit, so the field must be whole bytes.
            ThrowIfNotMultipleOf8(bitLength);

            var internalValue = input.ToString(CultureInfo.InvariantCulture);

            if (internalValue.Length * 8 > bitLength)
            {
                throw new InvalidLengthException("Can't load bit array for BCD unpacked 32-bit unsigned integer when the length of the internal value is longer than the given bit length.");
            }

            // Padded to one digit per byte; for example, 42 in 32 bits becomes "0042".
            return LoadStringBcdUnpacked(internalValue.PadLeft((int)bitLength / 8, '0'), standardLength, byteOrder);
        }

        private static List<bool> LoadInt32(int input, Length length, Encoding encoding, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for 32-bit integer with standard length.");
            }

            switch (encoding)
            {
                case Encoding.Default:
                    return LoadInt32Default(input, standardLength, byteOrder);
                case Encoding.SignMagnitude:
                    return LoadInt32SignMagnitude(input, standardLength, byteOrder);
                case Encoding.OnesComplement:
                    return LoadInt32OnesComplement(input, standardLength, byteOrder);
                default:
                    throw new UnsupportedEncodingException(encoding, DataType.Int32);
            }
        }

        private static List<bool> LoadInt32Default(int input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            ThrowIfOutsideLimits(bitLength, 1, 32);

            // Two's complement limits for the width, using arithmetic shifts: 8 bits gives max
            // 0x7F (127) and min int.MinValue >> 24 (-128), and 1 bit gives 0 and -1.
            var max = 0x7FFFFFFF >> (32 - (int)bitLength);
            var min = int.MinValue >> (32 - (int)bitLength);

            OverflowIfOutsideLimits(input, min, max);

            // The low BitLength bits of the two's complement pattern already carry the sign; for
            // example, -1 in 4 bits is 1111.
            return LoadByteFieldInternal(Integer32UnionToByteList(new Integer32Union { Signed = input }), bitLength, byteOrder);
        }

        private static List<bool> LoadInt32SignMagnitude(int input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            ThrowIfOutsideLimits(bitLength, 1, 32);

            var max = 0;
            var min = 0;

            // A single bit has room only for the sign, so only 0 is accepted; wider fields are
            // symmetric, such as -127..127 for 8 bits.
            if (bitLength > 1)
            {
                max = 0x7FFFFFFF >> (32 - (int)bitLength);
                min = -max;
            }

            OverflowIfOutsideLimits(input, min, max);

            uint internalValue;

            if (input < 0)
            {
                // Only the magnitude is loaded here and the sign bit is set afterwards;
                // int.MinValue cannot reach this point because min is -max.
                internalValue = (uint)(-1 * input);
            }
            else
            {
                internalValue = (uint)input;
            }

            var returnValue =
                LoadByteFieldInternal(Integer32UnionToByteList(new Integer32Union { Unsigned = internalValue }), bitLength, byteOrder);

            // Sets the field's top bit, which sits at a different list index for each byte order.
            if (input < 0 && returnValue.Count > 0)
            {
                if (byteOrder == ByteOrder.BigEndian)
                {
                    // In big-endian order the list runs least significant bit first, so its last
                    // entry is bit BitLength-1.
                    returnValue[returnValue.Count - 1] = true;
                }
                else if (byteOrder == ByteOrder.LittleEndian)
                {
                    // In little-endian order the highest byte is emitted first, so for a list of
                    // BitLength bits the top bit is at index (BitLength-1) % 8. For example, 16
                    // bits gives index 7, the top bit of the first emitted byte.
                    returnValue[returnValue.Count - (int)bitLength + (int)((bitLength - 1) % 8)] = true;
                }
            }

            return returnValue;
        }

        private static List<bool> LoadInt32OnesComplement(int input, StandardLength standardLength, ByteOrder byteOrder)
        {
            var bitLength = standardLength.BitLength;

            ThrowIfOutsideLimits(bitLength, 1, 32);

            var max = 0;
            var min = 0;

            if (bitLength > 1)
            {
                max = 0x7FFFFFFF >> (32 - (int)bitLength);
                min = -max;
            }

            if (input > max || input < min)
            {
                throw new OverflowException("The internal integer value is either too large or too small with respect to the given bit length.");
            }

            // The ones' complement of a negative value equals the two's complement of one less: -5
            // becomes -6, which is 0xFA in 8 bits, equal to ~0x05.
            if (input < 0)
            {
                input--;
            }

            return LoadByteFieldInternal(Integer32UnionToByteList(new Integer32Union { Signed = input }), bitLength, byteOrder);
        }

        private static List<bool> LoadFloat32(float input, Length length, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for 32-bit float with standard length.");
            }

            var bitLength = standardLength.BitLength;

            if (bitLength != 32)
            {
                throw new InvalidLengthException("Can't load bit array for 32-bit float with a given bit length that's not exactly 32 bits.");
            }

            // SinglePrecision shares offset 0 with Low32Bits, so the float's raw bits are read
            // back as a 32-bit integer.
            var unionPart = new FloatingPoint64Union
            {
                SinglePrecision = input
            };

            return LoadByteFieldInternal(Integer32UnionToByteList(unionPart.Low32Bits), bitLength, byteOrder);
        }

        private static List<bool> LoadFloat64(double input, Length length, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for 64-bit float with standard length.");
            }

            var bitLength = standardLength.BitLength;

            if (bitLength != 64)
            {
                throw new InvalidLengthException("Can't load bit array for 64-bit float with a given bit length that's not exactly 64 bits.");
            }

            // DoublePrecision spans both halves, and the byte list puts the high half first.
            return LoadByteFieldInternal(FloatingPoint64UnionToByteList(new FloatingPoint64Union { DoublePrecision = input }), bitLength, byteOrder);
        }

        private static List<bool> LoadByteField(IReadOnlyCollection<byte> input, Length length)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Copied because LoadByteFieldInternal reverses its list in place and a terminator may
            // be appended.
            var byteField = new List<byte>(input);
            uint bitLength;

            switch (length)
            {
                case StandardLength standardLength:
                    bitLength = standardLength.BitLength;

                    // A standard length must match the field exactly; no padding or truncation is
                    // done.
                    if (bitLength != byteField.Count * 8)
                    {
                        throw new InvalidLengthException("Can't load bit array for byte field when the bit length of the internal value isn't exactly the same as the given bit length.");
                    }

                    break;
                case MinMaxLength minMaxLength:
                    // Unlike ASCII strings, the field is not padded to the minimum, so a short
                    // field fails. The resulting bit length includes any terminator that was
                    // added.
                    CheckMinMaxLengthAndAddTermination(byteField, minMaxLength);
                    bitLength = System.Convert.ToUInt32(byteField.Count * 8);

                    break;
                default:
                    throw new InvalidLengthException($"Can't load bit array for byte field with a length of type: {length.GetType()}.");
            }

            // Uses the default byte order, so the field's last byte is emitted first; for example,
            // [0xAA, 0xBB] yields the bits of 0xBB and then 0xAA.
            return LoadByteFieldInternal(byteField, bitLength);
        }

        private static List<bool> LoadAsciiString(string input, Length length)
        {
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            uint bitLength;
            // ASCIIEncoding turns characters outside ASCII into '?'.
            var byteArray = new System.Text.ASCIIEncoding().GetBytes(input);
            var byteField = new List<byte>(byteArray);

            switch (length)
            {
                case StandardLength standardLength:
                    {
                        bitLength = standardLength.BitLength;

                        if (bitLength % 8 > 0)
                        {
                            throw new InvalidLengthException("Can't load bit array for ASCII string with a given bit length that's not a number of even bytes.");
                        }

                        // The string may be shorter than the field but never longer; the gap is
                        // zero-filled below.
                        if (bitLength < byteArray.Length * 8)
                        {
                            throw new InvalidLengthException("Can't load bit array for byte field when the bit length of the internal value is longer than the given bit length.");
                        }

                        // Extra bytes needed for fitting provided string in total length, no termination available.
                        while (byteField.Count * 8 < bitLength)
                        {
                            byteField.Add(0);
                        }

                        break;
                    }
                case MinMaxLength minMaxLength:
                    // Zero-padding to MinByteLength first means the minimum check that follows
                    // cannot fail. For example, "AB" with min 4, max 8 and zero termination
                    // becomes 4 bytes plus one terminator, 40 bits.
                    while (byteField.Count < minMaxLength.MinByteLength)
                    {
                        byteField.Add(0);
                    }

                    CheckMinMaxLengthAndAddTermination(byteField, minMaxLength);

                    bitLength = System.Convert.ToUInt32(byteField.Count * 8);
                    break;
                default:
                    throw new InvalidLengthException($"Can't load bit array for ASCII string with a length of type: {length.GetType()}.");
            }

            return LoadByteFieldInternal(byteField, bitLength);
        }

        private static List<bool> LoadStringBcdPacked(string input, Length length, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for BCD packed ASCII string with standard length.");
            }

            var bitLength = standardLength.BitLength;

            if (bitLength % 4 != 0)
            {
                throw new InvalidLengthException("Can't load bit array for BCD packed ASCII string with a given bit length that's not a number of even nibbles.");
            }

            if (bitLength != input.Length * 4)
            {
                throw new InvalidLengthException("Can't load bit array for BCD packed ASCII string when the length of the internal value isn't exactly the same as the given bit length.");
            }

            // reverse the string to load it in LSByte to MSByte order (rtl)
            var charArray = input.ToCharArray();
            Array.Reverse(charArray);
            var reversedInput = new string(charArray);

            var bitList = new List<bool>();

            // Reversed, so the last digit's nibble comes first: "0123" emits 3, 2, 1, 0, each
            // nibble least significant bit first.
            foreach (var s in reversedInput)
            {
                LoadBcdPackedCharacter(bitList, s);
            }

            return bitList;
        }

        private static void LoadBcdPackedCharacter(ICollection<bool> bitList, char b)
        {
            if (b >= '0' && b <= '9')
            {
                for (int i = 0; i < 4; i++)
                {
                    // The low nibble of the ASCII codes for '0' to '9' equals the digit, so the
                    // character's own low bits give the BCD value.
                    bitList.Add((b & (1 << i)) > 0);
                }
            }
            else
            {
                throw new FormatException("Internal value is not valid BCD.");
            }
        }

        private static List<bool> LoadStringBcdUnpacked(string input, Length length, ByteOrder byteOrder)
        {
            if (!(length is StandardLength standardLength))
            {
                throw new InvalidLengthException("Can only load bit array for BCD unpacked ASCII string with standard length.");
            }

            var bitLength = standardLength.BitLength;

            if (bitLength % 8 > 0)
            {
                throw new InvalidLengthException("Can't load bit array for BCD unpacked ASCII string with a given bit length that's not a number of even bytes.");
            }

            if (bitLength != input.Length * 8)
            {
                throw new InvalidLengthException("Can't load bit array for BCD unpacked ASCII string when the length of the internal value isn't exactly the same as the given bit length.");
            }

            // Reverse the string to load it in LSByte to MSByte order (rtl)
            var charArray = input.ToCharArray();
            Array.Reverse(charArray);
            var reversedInput = new string(charArray);

            var bitList = new List<bool>();

            foreach (var s in reversedInput)
            {
                LoadBcdUnpackedCharacter(bitList, s);
            }

            return bitList;
        }

        private static void LoadBcdUnpackedCharacter(ICollection<bool> bitList, char b)
        {
            if (b >= '0' && b <= '9')
            {
                for (int i = 0; i < 4; i++)
                {
                    bitList.Add((b & (1 << i)) > 0);
                }

                // Fills each digit out to a full byte with a zero high nibble.
                bitList.Add(false);
                bitList.Add(false);
                bitList.Add(false);
                bitList.Add(false);
            }
            else
            {
                throw new FormatException("Internal value is not valid BCD.");
            }
        }

        /// <summary>
        /// Enforces MinByteLength and an optional MaxByteLength, then adds a terminator only while
        /// the field is still below the maximum, so a field that exactly fills the maximum gets
        /// none. Termination values other than the two handled add nothing.
        /// </summary>
        private static void CheckMinMaxLengthAndAddTermination(ICollection<byte> byteField, MinMaxLength minMaxLength)
        {
            if (byteField.Count < minMaxLength.MinByteLength)
            {
                throw new InvalidLengthException("Byte length of internal value was shorter than given min byte length.");
            }

            if (minMaxLength.HasMaxByteLength && byteField.Count > minMaxLength.MaxByteLength)
            {
                throw new InvalidLengthException("Byte length of internal value was longer than given max byte length.");
            }

            if (minMaxLength.HasMaxByteLength && byteField.Count >= minMaxLength.MaxByteLength)
            {
                return;
            }

            switch (minMaxLength.Termination)
            {
                case Termination.ValueZero:
                    byteField.Add(0);
                    break;
                case Termination.ValueFf:
                    byteField.Add(255);
                    break;
            }
        }

        /// <summary>
        /// Turns bytes into at most bitLength bits, each byte least significant bit first. It
        /// reverses the passed list in place, and every caller passes a list built for the call.
        /// </summary>
        private static List<bool> LoadByteFieldInternal(List<byte> input, uint bitLength, ByteOrder byteOrder = ByteOrder.BigEndian)
        {
            var bitList = new List<bool>();

            // Inputs arrive most significant byte first, and reversing puts the least significant
            // byte first, which is the big-endian emit order. For example, 0x1234 in 16 bits has
            // bytes [00,00,12,34] and emits 0x34's bits, then 0x12's.
            input.Reverse();

            if (byteOrder == ByteOrder.LittleEndian)
            {
                // In little endian bit order the LSB of the last Byte in the byteField should be placed at the LSB in the zero index of the bit list
                input = input.Take((int)Math.Ceiling(bitLength / 8d)).ToList();
                input.Reverse();
            }

            var count = 0;

            foreach (var b in input)
            {
                for (int i = 0; i < 8 && count < bitLength; i++, count++)
                {
                    bitList.Add((b & (1 << i)) > 0);
                }

                // Stops once bitLength bits are out, so bytes beyond the field are dropped and the
                // last byte may give only its low bits.
                if (count >= bitLength)
                {
                    break;
                }
            }

            return bitList;
        }

        private static List<byte> Integer32UnionToByteList(Integer32Union union)
        {
            // Most significant byte first on a little-endian host, where offset 0 of the union
            // holds the least significant byte.
            return new List<byte>
            {
                union.HighHighByte,
                union.LowHighByte,
                union.HighLowByte,
                union.LowLowByte
            };
        }

        private static List<byte> FloatingPoint64UnionToByteList(FloatingPoint64Union union)
        {
            return new List<byte>
            {
                union.High32Bits.HighHighByte,
                union.High32Bits.LowHighByte,
                union.High32Bits.HighLowByte,
                union.High32Bits.LowLowByte,
                union.Low32Bits.HighHighByte,
                union.Low32Bits.LowHighByte,
                union.Low32Bits.HighLowByte,
                union.Low32Bits.LowLowByte
            };
        }

        private static void ThrowIfNotMultipleOf8(uint bitLength)
        {
            if (bitLength % 8 != 0)
            {
                throw new InvalidLengthException("Bit length must be a multiple of 8.");
            }
        }

        /// <summary>
        /// The uint bit length and the int limits are both widened to long for these comparisons.
        /// </summary>
        private static void ThrowIfOutsideLimits(uint bitLength, int min, int max)
        {
            if (bitLength > max || bitLength < min)
            {
                throw new InvalidLengthException($"Bit length is outside interval [{min},{max}].");
            }
        }

        private static void OverflowIfOutsideLimits(int input, int min, int max)
        {
            if (input > max || input < min)
            {
                throw new OverflowException($"Input is outside interval [{min},{max}].");
            }
        }

        private static void OverflowIfOutsideLimits(uint input, uint min, uint max)
        {
            if (input > max || input < min)
            {
                throw new OverflowException($"Input is outside interval [{min},{max}].");
            }
        }

        /// <summary>
        /// Explicit layout overlays the uint, the int and four bytes on the same 4 bytes, so a
        /// value's raw bytes are read without conversion; which byte is most significant depends on
        /// the host's endianness.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct Integer32Union
        {
            [FieldOffset(0)]
            public uint Unsigned;
            [FieldOffset(0)]
            public int Signed;
            [FieldOffset(0)]
            public readonly byte LowLowByte;
            [FieldOffset(1)]
            public readonly byte HighLowByte;
            [FieldOffset(2)]
            public readonly byte LowHighByte;
            [FieldOffset(3)]
            public readonly byte HighHighByte;
        }

        /// <summary>
        /// Overlays the float, the double and two 4-byte halves; the float and the low half both
        /// start at offset 0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct FloatingPoint64Union
        {
            [FieldOffset(0)]
            public float SinglePrecision;
            [FieldOffset(0)]
            public double DoublePrecision;
            [FieldOffset(0)]
            public readonly Integer32Union Low32Bits;
            [FieldOffset(4)]
            public readonly Integer32Union High32Bits;
        }
    }
}
