using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when a schema can not be compiled into a BIC program.
    /// </summary>
    [Serializable]
    public class CompilationException : Exception
    {
        public CompilationException(string message) : base(message)
        {
        }

        public CompilationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
