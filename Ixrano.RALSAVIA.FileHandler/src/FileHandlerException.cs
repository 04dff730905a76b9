/*
 * Common exception through which the zbic file handler reports failed saves or loads, keeping the
 * underlying cause as the inner exception.
 */
using System;

namespace Ixrano.RALSAVIA.FileHandler
{
    /// <summary>
    /// General Exception class for RALSAVIA File Handler.
    /// </summary>
    [Serializable]
    public class FileHandlerException : Exception
    {
        public FileHandlerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
