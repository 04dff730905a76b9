using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when the ECU database is asked for something that it does not hold.
    /// </summary>
    [Serializable]
    public class EcuDatabaseException : Exception
    {
        public EcuDatabaseException(string message) : base(message)
        {
        }

        public EcuDatabaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
