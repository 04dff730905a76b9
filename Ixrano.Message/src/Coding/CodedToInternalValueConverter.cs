/*
 * Turns a bit vector taken from message data into a typed internal value. The bits are copied into
 * a list, the declared length is checked, and for min/max lengths a termination byte may be
 * dropped. Then the scaling's internal data type and encoding pick one decoder. Each call to
 * Convert builds a fresh instance because the decoders read the shared _bitVector, and several
 * reverse it in place. A second reversing decoder on the same instance would see the bits back in
 * their first order. Decoding failures surface as InvalidLengthException, FormatException,
 * OverflowException or UnsupportedEncodingException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixrano.Message.Exceptions;

namespace Ixrano.Message.Coding
{
	internal class CodedToInternalValueConverter
	{
		/// <summary>
		/// Entry i carries weight 2^i until GetByteField or a packed BCD reader reverses it, after
		/// which entry 0 is the most significant bit.
		/// </summary>
		private readonly List<bool> _bitVector = new List<bool>();

		/// <summary>
		/// Private so that every conversion goes through Convert and starts with an empty
		/// _bitVector.
		/// </summary>
		private CodedToInternalValueConverter()
		{

		}

		public static TypedValue Convert(BitArray codedValue, Length length, Scaling scaling)
		{
			return new CodedToInternalValueConverter().ConvertPrivate(codedValue, length, scaling);
		}

		/// <summary>
		/// All four fields start at byte 0, so writing an integer field and reading a float field
		/// reinterprets the same bits without numeric conversion; 0x3F800000 read as
		/// SinglePrecision is 1.0f.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct FloatUnion
		{
			[FieldOffset(0)] public uint Unsigned32Representation;

			[FieldOffset(0)] public ulong Unsigned64Representation;

			[FieldOffset(0)] public readonly float SinglePrecision;

			[FieldOffset(0)] public readonly double DoublePrecision;
		}

		private TypedValue ConvertPrivate(BitArray codedValue, Length length, Scaling scaling)
		{
			if (length == null)
			{
				throw new ArgumentNullException(nameof(length));
			}

			// BitArray.CopyTo keeps the index order, so _bitVector[i] equals codedValue[i].
			var tempBool = new bool[codedValue.Count];
			codedValue.CopyTo(tempBool, 0);
			_bitVector.AddRange(tempBool);

			switch (length)
			{
				case StandardLength standardLength:
					// Standard lengths must match bit for bit; a 12-bit length with 16 extracted
					// bits is rejected.
					if (standardLength.BitLength != _bitVector.Count)
					{
						throw new InvalidLengthException(
							"The length of the bit array extracted from the data and the intended length of the internal value are not the same.");
					}

					break;

				case MinMaxLength minMaxLength:
				{
					if (_bitVector.Count % 8 != 0)
					{
						throw new InvalidLengthException(
							"When using min/max length, the length of the bit array extracted from the data needs to be an even number of bytes.");
					}

					var byteCount = _bitVector.Count / 8;

					// The termination byte is only looked for when more than the minimum number of
					// bytes arrived and any maximum is respected. With MinByteLength 2, three
					// bytes and ValueZero, a least significant byte of 0 is dropped, leaving 16
					// bits; with exactly two bytes nothing is dropped.
					if (byteCount > minMaxLength.MinByteLength &&
						(minMaxLength.HasMaxByteLength && byteCount <= minMaxLength.MaxByteLength ||
						 !minMaxLength.HasMaxByteLength))
					{
						var removeLeastSignificantByte = false;
						// EndOfMessage has no termination value, so nothing is stripped.
						if (minMaxLength.Termination != Termination.EndOfMessage)
						{
							var leastSignificantByte = GetLeastSignificantByte();
							switch (minMaxLength.Termination)
							{
								case Termination.ValueZero:
									if (leastSignificantByte == 0)
									{
										removeLeastSignificantByte = true;
									}

									break;

								case Termination.ValueFf:
									if (leastSignificantByte == 255)
									{
										removeLeastSignificantByte = true;
									}

									break;

								case Termination.ValueZeroOrFf:
									if (leastSignificantByte == 0 || leastSignificantByte == 255)
									{
										removeLeastSignificantByte = true;
									}

									break;
							}
						}

						if (removeLeastSignificantByte)
						{
							// The least significant byte is entries 0 to 7, so removing them
							// shifts every remaining bit's weight down by eight.
							_bitVector.RemoveRange(0, 8);
						}
					}

					// These bounds use byteCount from before any termination byte was removed.
					if (byteCount < minMaxLength.MinByteLength)
					{
						throw new InvalidLengthException(
							"The byte length of the bit array extracted from the data was shorter than the given minimum byte length.");
					}

					if (minMaxLength.HasMaxByteLength && byteCount > minMaxLength.MaxByteLength)
					{
						throw new InvalidLengthException(
							"The byte length of the bit array extracted from the data was longer than the given maximum byte length.");
					}

					break;
				}
			}

			// Dispatch comes after the length handling so decoders never see a stripped
			// termination byte.
			switch (scaling.InternalDataType)
			{
				case DataType.Boolean:
					return TypedValue.CreateBoolean(GetBoolean());

				case DataType.UInt32:
					return TypedValue.CreateUInt32(GetUInt32(scaling.Encoding));

				case DataType.Int32:
					return TypedValue.CreateInt32(GetInt32(scaling.Encoding));

				case DataType.Float32:
					return TypedValue.CreateFloat32(GetFloat32());

				case DataType.Float64:
					return TypedValue.CreateFloat64(GetFloat64());

				case DataType.ByteField:
					return TypedValue.CreateByteField(GetByteField());

				case DataType.AsciiString:
					return TypedValue.CreateAsciiString(GetAsciiString(scaling.Encoding));
				default:
					throw new Exception($"Can't get internal value for data type: {scaling.InternalDataType}");
			}
		}

		/// <summary>
		/// Builds a byte from entries 0 to 7 with entry i worth 2^i; [1,0,1,0,0,0,0,0] gives 5.
		/// </summary>
		private byte GetLeastSignificantByte()
		{
			if (_bitVector.Count < 8)
			{
				throw new InvalidLengthException(
					"Trying to get the least significant byte from a bit array that's shorter than 8 bits.");
			}

			byte returnByte = 0;
			for (var i = 0; i < 8; i++)
			{
				if (_bitVector[i])
				{
					returnByte += (byte)(1 << i);
				}
			}

			return returnByte;
		}

		private bool GetBoolean()
		{
			if (_bitVector.Count < 1)
			{
				throw new InvalidLengthException(
					"Can't get internal boolean value from a bit array with a length shorter than 1.");
			}

			// True when any bit is set, so an 8-bit field holding 0x02 reads as true.
			return _bitVector.Any(b => b);
		}

		private uint GetUInt32(Encoding encoding)
		{
			switch (encoding)
			{
				case Encoding.Default:
					return GetUInt32Default();

				case Encoding.BcdPacked:
					return GetUInt32BcdPacked();

				case Encoding.BcdUnpacked:
					return GetUInt32BcdUnpacked();

				default:
					throw new UnsupportedEncodingException(encoding, DataType.UInt32);
			}
		}

		private uint GetUInt32Default()
		{
			if (_bitVector.Count > 32 || _bitVector.Count < 1)
			{
				throw new InvalidLengthException(
					"Can't get internal 32-bit unsigned integer value from a bit array shorter than 1 or longer than 32.");
			}

			// Sums 2^i for each set entry i; entries [1,0,1] give 5. The 32-bit limit above keeps
			// every shift inside a uint.
			uint returnValue = 0;
			var tmpBitPosition = 0;
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					returnValue += (uint)1 << tmpBitPosition;
				}

				tmpBitPosition++;
			}

			return returnValue;
		}

		private uint GetUInt32BcdPacked()
		{
			if (_bitVector.Count % 4 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal BCD packed 32-bit unsigned integer value from a bit array with a length that's not a number of even nibbles.");
			}

			var nibbles = new List<byte>();
			var nibbleBitPosition = 3;
			byte nibble = 0;
			_bitVector.Reverse(); // All relevant loops must run least significant byte first

			// After the reversal entry 0 is the highest bit, so nibbles fill from bit 3 down to
			// bit 0 and come out most significant digit first; 8 bits holding 0x12 give nibbles 1
			// then 2, which yields 12.
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					nibble += (byte)(1 << nibbleBitPosition);
				}

				nibbleBitPosition--;

				if (nibbleBitPosition < 0)
				{
					// Nibbles 10 to 15 are not decimal digits.
					if (nibble > 9)
					{
						throw new FormatException(
							"One of the nibbles from the extracted data was not a valid BCD.");
					}

					nibbles.Add(nibble);
					nibbleBitPosition = 3;
					nibble = 0;
				}
			}

			uint returnValue = 0;
			// The flag turns true at the first nonzero digit; skipping the zeros before it does
			// not change the sum.
			var leadingNibblesAreZero = false;
			foreach (var bcd in nibbles)
			{
				if (!leadingNibblesAreZero && bcd != 0)
				{
					leadingNibblesAreZero = true;
				}

				if (leadingNibblesAreZero)
				{
					// Rejects returnValue * 10 + bcd above uint.MaxValue before computing it. For
					// digits 4294967296, returnValue 429496729 exceeds (4294967295 - 6) / 10 =
					// 429496728 and throws, while a final 5 passes and yields 4294967295.
					if (returnValue > (uint.MaxValue - bcd) / 10)
					{
						throw new OverflowException(
							$"Overflow when getting internal BCD packed 32-bit unsigned integer value. Value: {returnValue}");
					}

					returnValue *= 10;
					returnValue += bcd;
				}
			}

			return returnValue;
		}

		private uint GetUInt32BcdUnpacked()
		{
			if (_bitVector.Count % 8 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal BCD unpacked 32-bit unsigned integer value from a bit array with a length that's not a number of even bytes.");
			}

			uint returnValue = 0;

			// GetByteField returns bytes most significant first, each holding one decimal digit;
			// bytes 0x01, 0x02 give 12.
			var bytes = GetByteField();
			var leadingBytesAreZero = false;
			foreach (var bcd in bytes)
			{
				if (bcd > 9)
				{
					throw new FormatException(
						"One of the bytes from the extracted data was not a valid BCD.");
				}

				if (!leadingBytesAreZero && bcd != 0)
				{
					leadingBytesAreZero = true;
				}

				if (leadingBytesAreZero)
				{
					if (returnValue > (uint.MaxValue - bcd) / 10)
					{
						throw new OverflowException(
							$"Overflow when getting internal BCD unpacked 32-bit unsigned integer value. Value: {returnValue}");
					}

					returnValue *= 10;
					returnValue += bcd;
				}
			}

			return returnValue;
		}

		private int GetInt32(Encoding encoding)
		{
			switch (encoding)
			{
				case Encoding.Default:
					return GetInt32Default();

				case Encoding.SignMagnitude:
					return GetInt32SignMagnitude();

				case Encoding.OnesComplement:
					return GetInt32OnesComplement();

				default:
					throw new UnsupportedEncodingException(encoding, DataType.Int32);
			}
		}

		private int GetInt32Default()
		{
			if (_bitVector.Count > 32 || _bitVector.Count < 1)
			{
				throw new InvalidLengthException(
					"Can't get internal 32-bit integer value from a bit array shorter than 1 or longer than 32.");
			}

			// Works on a copy so the sign extension below leaves _bitVector unchanged.
			var internalBitVector = _bitVector.ToList();

			// Negative value, two's complement
			if (internalBitVector.Last())
			{
				// A set top bit marks a negative value, and padding with ones to 32 bits lets the
				// uint hold the same number. Four bits 1110 (entries [0,1,1,1]) become 0xFFFFFFFE,
				// returned as -2.
				var extension = 32 - internalBitVector.Count;
				for (var i = 0; i < extension; i++)
				{
					internalBitVector.Add(true); // Extends bit vector to 32 bits using leading ones
				}
			}

			uint returnValue = 0;
			var tmpBitPosition = 0;
			foreach (var bit in internalBitVector)
			{
				if (bit)
				{
					returnValue += (uint)1 << tmpBitPosition;
				}

				tmpBitPosition++;
			}

			return (int)returnValue;
		}

		private int GetInt32SignMagnitude()
		{
			if (_bitVector.Count > 32 || _bitVector.Count < 1)
			{
				throw new InvalidLengthException(
					"Can't get internal 32-bit sign magnitude integer value from a bit array shorter than 1 or longer than 32.");
			}

			var returnValue = 0;

			uint tmpBitPosition = 0;
			// The highest entry is the sign and is reached last, so every magnitude bit is already
			// summed when it negates the result. Entries [1,0,1,1] give -5; a lone set sign bit
			// gives 0.
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					if (tmpBitPosition == _bitVector.Count - 1)
					{
						// Negative value, sign magnitude
						returnValue *= -1;
					}
					else
					{
						returnValue += 1 << (int)tmpBitPosition;
					}
				}

				tmpBitPosition++;
			}

			return returnValue;
		}

		private int GetInt32OnesComplement()
		{
			if (_bitVector.Count > 32 || _bitVector.Count < 1)
			{
				throw new InvalidLengthException(
					"Can't get internal 32-bit ones complement integer value from a bit array shorter than 1 or longer than 32.");
			}

			// Reads the bits as two's complement and adds one to negatives, which gives the ones'
			// complement value. 1110 is -2 there and -1 here, and all ones becomes 0.
			var returnValue = GetInt32Default();

			// Negative value, ones complement
			if (returnValue < 0)
			{
				returnValue++;
			}

			return returnValue;
		}

		private float GetFloat32()
		{
			if (_bitVector.Count != 32)
			{
				throw new InvalidLengthException(
					"Can't get internal 32-bit float value from a bit array that's not exactly 32 bits long.");
			}

			// Assembles the 32 bits with entry i worth 2^i before reinterpreting them through
			// FloatUnion.
			uint tempValue = 0;
			var tmpBitPosition = 0;
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					tempValue += (uint)1 << tmpBitPosition;
				}

				tmpBitPosition++;
			}

			var converter = new FloatUnion {Unsigned32Representation = tempValue};
			var returnValue = converter.SinglePrecision;

			// Infinity and NaN bit patterns are reported as overflow instead of being returned.
			if (float.IsInfinity(returnValue) || float.IsNaN(returnValue))
			{
				throw new OverflowException("Overflow when getting internal 32-bit float value.");
			}

			return returnValue;
		}

		private double GetFloat64()
		{
			if (_bitVector.Count != 64)
			{
				throw new InvalidLengthException(
					"Can't get internal 64-bit float value from a bit array that's not exactly 64 bits long.");
			}

			// Same assembly as GetFloat32, widened to 64 bits with ulong shifts.
			ulong tempValue = 0;
			var tmpBitPosition = 0;
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					tempValue += (ulong)1 << tmpBitPosition;
				}

				tmpBitPosition++;
			}

			var converter = new FloatUnion() {Unsigned64Representation = tempValue};
			var returnValue = converter.DoublePrecision;

			if (double.IsInfinity(returnValue) || double.IsNaN(returnValue))
			{
				throw new OverflowException("Overflow when getting internal 64-bit float value.");
			}

			return returnValue;
		}

		private List<byte> GetByteField()
		{
			if (_bitVector.Count % 8 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal byte field value from a bit array with a length that's not a number of even bytes.");
			}

			var data = new List<byte>();
			// Rebuilds bytes from the highest bit down, so the list starts with the most
			// significant byte: 16 bits holding 0x1234 give 0x12, 0x34. An empty vector gives an
			// empty list.
			var dataBytePosition = 7;
			byte dataByte = 0;
			_bitVector.Reverse(); // All relevant loops must run least significant byte first

			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					dataByte += (byte)(1 << dataBytePosition);
				}

				dataBytePosition--;

				if (dataBytePosition < 0)
				{
					data.Add(dataByte);
					dataBytePosition = 7;
					dataByte = 0;
				}
			}

			return data;
		}

		private string GetAsciiString(Encoding encoding)
		{
			switch (encoding)
			{
				case Encoding.Default:
					return GetAsciiStringDefault();

				case Encoding.BcdPacked:
					return GetAsciiStringBcdPacked();

				case Encoding.BcdUnpacked:
					return GetAsciiStringBcdUnpacked();

				default:
					throw new UnsupportedEncodingException(encoding, DataType.AsciiString);
			}
		}

		private string GetAsciiStringDefault()
		{
			if (_bitVector.Count % 8 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal ASCII string value from a bit array with a length that's not a number of even bytes.");
			}

			var returnValue = "";

			var bytes = GetByteField();
			foreach (var b in bytes)
			{
				// A zero byte ends the string, so bytes 0x41, 0x42, 0x00, 0x43 give "AB".
				if (b == 0)
				{
					break;
				}

				// Convert.ToChar maps each byte to the char with the same code.
				returnValue += System.Convert.ToChar(b).ToString();
			}

			return returnValue;
		}

		private string GetAsciiStringBcdPacked()
		{
			if (_bitVector.Count % 4 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal BCD packed ASCII string value from a bit array with a length that's not a number of even nibbles.");
			}

			var returnValue = "";

			var nibbles = new List<byte>();
			var nibbleBitPosition = 3;
			byte nibble = 0;
			_bitVector.Reverse(); // All relevant loops must run least significant byte first

			// Same nibble walk as GetUInt32BcdPacked, but every digit is kept, leading zeros
			// included.
			foreach (var bit in _bitVector)
			{
				if (bit)
				{
					nibble += (byte)(1 << nibbleBitPosition);
				}

				nibbleBitPosition--;

				if (nibbleBitPosition < 0)
				{
					if (nibble > 9)
					{
						throw new FormatException(
							"One of the nibbles from the extracted data was not a valid BCD.");
					}

					nibbles.Add(nibble);
					nibbleBitPosition = 3;
					nibble = 0;
				}
			}

			foreach (var bcd in nibbles)
			{
				// Adding a digit to 0x30 gives its ASCII character, so 16 bits holding 0x0120 read
				// as "0120".
				returnValue += System.Convert.ToChar(0x30 + bcd);
			}

			return returnValue;
		}

		private string GetAsciiStringBcdUnpacked()
		{
			if (_bitVector.Count % 8 != 0)
			{
				throw new InvalidLengthException(
					"Can't get internal BCD unpacked ASCII string value from a bit array with a length that's not a number of even bytes.");
			}

			var returnValue = "";

			var bytes = GetByteField();
			foreach (var bcd in bytes)
			{
				if (bcd > 9)
				{
					throw new FormatException(
						"One of the bytes from the extracted data was not a valid BCD.");
				}

				// Each byte is one digit; bytes 0x00, 0x07 read as "07".
				returnValue += System.Convert.ToChar(0x30 + bcd);
			}

			return returnValue;
		}
	}
}
