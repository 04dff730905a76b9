using System;
using System.Security.Cryptography;
using System.Text;

namespace Obvavia.SignalConfig
{
    /// <summary>
    /// Calculates SHA1 checksum of SignalConfigurationProject-string.
    /// </summary>
    public static class SignalConfigurationProjectChecksumCalculator
    {
        /// <summary>
        /// Get checksum of checksum-string.
        /// </summary>
        /// <param name="jsonWithoutChecksum">signal configuration project as json-string.</param>
        /// <returns>string checksum.</returns>
        public static string GetChecksum(string jsonWithoutChecksum)
        {
            byte[] content = Encoding.UTF8.GetBytes(jsonWithoutChecksum);
            byte[] hashResult;
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                hashResult = sha1.ComputeHash(content);
            }

            return Convert.ToBase64String(hashResult);
        }
    }
}
