using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when no compiler supports the language version of the ECU.
    /// </summary>
    [Serializable]
    public class NoCompilerSupportException : Exception
    {
        public NoCompilerSupportException(string message) : base(message)
        {
        }

        public NoCompilerSupportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
