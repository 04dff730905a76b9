using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when the language manager can not serve a request (for example an unknown ECU).
    /// </summary>
    [Serializable]
    public class BicLanguageManagerException : Exception
    {
        public BicLanguageManagerException(string message) : base(message)
        {
        }

        public BicLanguageManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
