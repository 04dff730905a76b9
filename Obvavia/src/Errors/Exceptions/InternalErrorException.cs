using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when the language model finds a state that it never builds itself.
    /// </summary>
    [Serializable]
    public class InternalErrorException : Exception
    {
        public InternalErrorException(string message) : base(message)
        {
        }

        public InternalErrorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
