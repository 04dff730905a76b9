/*
 * Cuts one parameter's bits out of message bytes. It takes the start from an explicit position or
 * from the byte after the previous parameter, and copies the spanned bytes into the caller's
 * fullBytesInData. It then reports the following byte position and returns the selected bits,
 * least significant first, as a BitArray. Standard lengths span a fixed bit count from any bit
 * position. Min/max lengths take whole bytes from bit 0 up to a termination byte, the maximum or
 * the end of data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixrano.Message.Exceptions;

namespace Ixrano.Message.Coding
{
	internal class CodedValueExtractor
	{
		public static BitArray Extract(IList<byte> data, IList<byte> fullBytesInData, Position position, Length length, uint bytePositionBehindPreviousParameter, out uint bytePositionAfterThisParameter, ByteOrder byteOrder)
		{
			bytePositionAfterThisParameter = 0;
			uint bytePosition;
			uint bitPosition;

			if (position != null)
			{
				bytePosition = position.BytePosition;
				bitPosition = position.BitPosition;

				if (bitPosition > 7)
				{
					throw new InvalidMessageDefinitionException(null, "Bit position must be a value between 0 and 7.");
				}
			}
			else
			{
				// Without an explicit position the parameter starts byte-aligned right after the
				// previous one.
				bytePosition = bytePositionBehindPreviousParameter;
				bitPosition = 0;
			}

			uint bitLength;
			switch (length)
			{
				case StandardLength standardLength:
					bitLength = ProcessStandardLength(data, fullBytesInData, ref bytePositionAfterThisParameter,
						bytePosition, bitPosition, standardLength);
					break;
				case MinMaxLength minMaxLength:
					if (bitPosition != 0)
					{
						throw new InvalidMessageDefinitionException(null, "Parameters using min/max length must always be aligned at bit position 0.");
					}

					bitLength = ProcessMinMaxLength(data, fullBytesInData, ref bytePositionAfterThisParameter,
						bytePosition, minMaxLength);
					break;
				default:
					throw new ArgumentException(
						$"The given message definition contains a length of type: {length.GetType()} that can not be handled when decoding.");
			}

			return new BitArray(ConvertToBitVector(fullBytesInData, bitPosition, bitLength, byteOrder).ToArray());
		}

		private static uint ProcessMinMaxLength(IList<byte> data, IList<byte> fullBytesInData,
			ref uint bytePositionAfterThisParameter, uint bytePosition, MinMaxLength minMaxLength)
		{
			if (data.Count - bytePosition < minMaxLength.MinByteLength)
			{
				throw new InvalidLengthException("The length of the data to be processed is less than the given minimum byte length.");
			}

			var termination = minMaxLength.Termination;
			// The termination byte is added before the break, so it stays in the result; it is
			// only tested once more than MinByteLength bytes are held. With minimum 1 and
			// ValueZero, bytes 00 05 00 07 stop at the second 00 with 3 bytes.
			for (int byteIndex = (int)bytePosition; byteIndex < data.Count; byteIndex++)
			{
				var b = data[byteIndex];
				fullBytesInData.Add(b);

				if (fullBytesInData.Count > minMaxLength.MinByteLength)
				{
					if (b == 0x00 && (termination == Termination.ValueZero || termination == Termination.ValueZeroOrFf))
					{
						break;
					}

					if (b == 0xFF && (termination == Termination.ValueFf || termination == Termination.ValueZeroOrFf))
					{
						break;
					}
				}

				if (minMaxLength.HasMaxByteLength && fullBytesInData.Count >= minMaxLength.MaxByteLength)
				{
					break;
				}
			}

			// Counts come from fullBytesInData, so they match this parameter only if the list was
			// empty on entry.
			bytePositionAfterThisParameter = bytePosition + (uint)fullBytesInData.Count;
			return (uint)fullBytesInData.Count * 8;
		}

		private static uint ProcessStandardLength(IList<byte> data, IList<byte> fullBytesInData,
			ref uint bytePositionAfterThisParameter, uint bytePosition, uint bitPosition, StandardLength standardLength)
		{
			var bitLength = standardLength.BitLength;
			if (bitLength == 0)
			{
				throw new InvalidMessageDefinitionException(null, "Standard length can not be 0.");
			}

			// A field starting at bit 3 with 10 bits spans ceil(13 / 8) = 2 bytes.
			var numberOfBytes = NumberOfBytesSpannedInByteArray(bitPosition, bitLength);
			var next = bytePosition + numberOfBytes;
			if (data.Count < next)
			{
				throw new InvalidLengthException("The data was too short to be processed.");
			}

			bytePositionAfterThisParameter = next;
			for (int byteIndex = (int)bytePosition; byteIndex < next; byteIndex++)
			{
				fullBytesInData.Add(data[byteIndex]);
			}

			return bitLength;
		}

		private static uint NumberOfBytesSpannedInByteArray(uint bitPosition, uint bitLength)
		{
			return (uint)Math.Ceiling((bitPosition + bitLength) / 8.0);
		}

		private static IEnumerable<bool> ConvertToBitVector(IList<byte> fullBytesInData, uint bitPosition, uint bitLength, ByteOrder byteOrder)
		{
			var bitList = new List<bool>();

			var tmpBitPosition = bitPosition;
			var tmpLength = 0;

			// Reverse byte order if data byte order is not equal to architecture byte order
			if (BitConverter.IsLittleEndian != (byteOrder == ByteOrder.LittleEndian))
			{
				// Enumerable.Reverse builds a new list and leaves the caller's list alone. On a
				// little-endian machine, big-endian bytes 12 34 become 34 12, whose bits read
				// least significant first give 0x1234.
				fullBytesInData = fullBytesInData.Reverse().ToList();
			}

			foreach (var fullByte in fullBytesInData)
			{
				// The bit position offsets only the first byte; later bytes start at bit 0, and
				// reading stops after bitLength bits.
				for (; tmpBitPosition < 8; tmpBitPosition++)
				{
					if (tmpLength >= bitLength)
					{
						break;
					}

					bitList.Add((fullByte & (1 << (int)tmpBitPosition)) > 0);
					tmpLength++;
				}

				tmpBitPosition = 0;
			}

			return bitList;
		}
	}
}
