/*
 * Computes the standard CRC-32 of a byte sequence one byte at a time, using a 256-entry lookup
 * table built once.
 */
using System.Collections.Generic;

namespace Obvavia.Utilities
{
    /// <summary>
    /// CRC-32 (polynomial 0x04C11DB7, reflected, initial value and final XOR 0xFFFFFFFF).
    /// </summary>
    internal static class Crc32Calculator
    {
        private static readonly uint[] Table = CreateTable();

        public static uint CalculateChecksum(IEnumerable<byte> data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                // The low byte of crc XOR the input byte picks the table entry, which is combined
                // with crc shifted right by one byte.
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return crc ^ 0xFFFFFFFFu;
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var value = i;
                for (var bit = 0; bit < 8; bit++)
                {
                    // 0xEDB88320 is the summary's polynomial in reflected bit order, matching the
                    // right shifts.
                    value = (value & 1) != 0 ? 0xEDB88320u ^ (value >> 1) : value >> 1;
                }

                table[i] = value;
            }

            return table;
        }
    }
}
