using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure
{
    /// <summary>
    /// Contains the different statues of a I/O or Variable
    /// </summary>
    public enum DataStatus
    {
        /// <summary>
        /// Data is ok.
        /// </summary>
        Ok = 0x00000000,

        /// <summary>
        /// Some I/O errors occured.
        /// </summary>
        ErrorData = 0x00000010,

        /// <summary>
        /// I/O data is not valid because some I/O errors have occurred. The validity of the data shall be supervised by the application signal.
        /// </summary>
        NotValidData = 0x00000011,

        /// <summary>
        /// I/O data has been replaced by adapted or substituted value.
        /// </summary>
        Replaced = 0x00000100,

        /// <summary>
        /// Invalid argument.
        /// </summary>
        InvalidArg = -2147024809,

        /// <summary>
        /// Specified i/O item does not exist within the specified i/o type
        /// </summary>
        UnableToReadStatus = -2147024808,
    }
}
