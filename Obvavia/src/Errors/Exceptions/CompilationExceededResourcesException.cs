using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when a compiled BIC program does not fit into the memory of the ECU.
    /// </summary>
    [Serializable]
    public class CompilationExceededResourcesException : CompilationException
    {
        public CompilationExceededResourcesException(string message) : base(message)
        {
        }

        public CompilationExceededResourcesException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
