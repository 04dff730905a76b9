using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obvavia.Utilities
{
    /// <summary>
    /// Conversions between bytes and hexadecimal strings.
    /// </summary>
    internal static class ConversionExtensions
    {
        /// <summary>
        /// Converts a string of hexadecimal digits, two per byte, to the bytes.
        /// </summary>
        public static byte[] HexStringToByteArray(this string hexString)
        {
            var bytes = new byte[hexString.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return bytes;
        }

        /// <summary>
        /// Converts bytes to a string of upper case hexadecimal digits, two per byte.
        /// </summary>
        public static string ByteArrayToHexString(this IEnumerable<byte> bytes)
        {
            var builder = new StringBuilder();
            foreach (var b in bytes)
            {
                builder.Append(b.ToString("X2"));
            }

            return builder.ToString();
        }

        public static bool IsOdd(this int value)
        {
            return value % 2 != 0;
        }
    }
}
