using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when no decompiler supports the language version of a BIC program.
    /// </summary>
    [Serializable]
    public class NoDecompilerSupportException : Exception
    {
        public NoDecompilerSupportException(string message) : base(message)
        {
        }

        public NoDecompilerSupportException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
