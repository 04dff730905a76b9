/*
 * Writes a coded bit vector into a byte list at a parameter's position, growing the list with zero
 * bytes as needed and reporting the byte position after the parameter. Bits go into the last
 * spanned byte first and move toward the first byte, so the lowest coded bits land in the
 * highest-addressed byte. Bits are only set, never cleared, so ones already in data stay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixrano.Message.Exceptions;

namespace Ixrano.Message.Coding
{
	internal class CodedValueInjector
	{
		public static void Inject(IList<byte> data, BitArray codedValue, Position position, Length length, uint bytePositionBehindPreviousParameter, out uint bytePositionAfterThisParameter)
		{
			uint bytePosition = bytePositionBehindPreviousParameter;
			uint bitPosition = 0;
			if (position != null)
			{
				bytePosition = position.BytePosition;
				bitPosition = position.BitPosition;

				if (bitPosition > 7)
				{
					throw new InvalidMessageDefinitionException(null, "Bit position must be a value between 0 and 7.");
				}
			}

			uint bitLength = Convert.ToUInt32(codedValue.Count);

			switch (length)
			{
				case StandardLength standardLength:
					break;
				case MinMaxLength minMaxLength:
					if (bitPosition != 0)
					{
						throw new InvalidMessageDefinitionException(null, "Parameters using min/max length must always be aligned at bit position 0.");
					}

					// Min/max values must fill whole bytes, so a 12-bit value is rejected.
					if(bitLength % 8 > 0)
					{
						throw new InvalidLengthException("When using min/max length, the length of the data to be injected must be an even number of bytes.");
					}

					break;
				default:
					throw new ArgumentException(
						$"The given message definition contains a length of type: {length.GetType()} that can not be handled when encoding.");
			}
			

			var numberOfBytes = NumberOfBytesSpannedInByteArray(bitPosition, bitLength);

			var modifiedBytes = numberOfBytes + bytePosition;

			while (data.Count < modifiedBytes)
			{
				data.Add(0x00);
			}

			bytePositionAfterThisParameter = modifiedBytes;
			// The first coded bit goes to bitPosition of the last spanned byte. With position 0
			// and 16 bits holding 0x1234, byte 1 receives 0x34 and byte 0 receives 0x12.
			var selectedBytePosition = (int)(bytePosition + numberOfBytes) - 1;
			var selectedBitPosition = bitPosition;
			uint loadedBits = 0;

			for (; selectedBytePosition >= bytePosition; selectedBytePosition--)
			{
				selectedBitPosition = ModifyDataByte(data, selectedBytePosition, codedValue, selectedBitPosition, ref loadedBits);
			}
		}

		private static uint ModifyDataByte(IList<byte> data, int byteIndex, BitArray codedValue, uint bitIndex, ref uint loadedBits)
		{
			byte dataByte = data[byteIndex];
			for (; bitIndex < 8; bitIndex++)
			{
				if (ModifyDataBit(ref dataByte, codedValue, bitIndex, ref loadedBits))
				{
					break;
				}
			}

			// Every byte after the first one written starts at bit 0.
			bitIndex = 0;
			data[byteIndex] = dataByte;
			return bitIndex;
		}

		private static bool ModifyDataBit(ref byte b, BitArray codedValue, uint bitIndex, ref uint loadedBits)
		{
			if (codedValue[(int)loadedBits])
			{
				b = (byte)(b | (1 << (int)bitIndex));
			}

			loadedBits++;

			// True once every coded bit has been written, which ends the bit loop in
			// ModifyDataByte.
			return loadedBits == codedValue.Count;
		}

		private static uint NumberOfBytesSpannedInByteArray(uint bitPosition, uint bitLength)
		{
			return (uint)Math.Ceiling((bitPosition + bitLength) / 8.0);
		}
	}
}
