using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when a BIC program has a header layout that is not known.
    /// </summary>
    [Serializable]
    public class UnknownBicProgramHeaderException : Exception
    {
        public UnknownBicProgramHeaderException(string message) : base(message)
        {
        }

        public UnknownBicProgramHeaderException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
