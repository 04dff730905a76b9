using System;

namespace Ixrano.RALSAVIA.Communication.Exceptions
{
    /// <summary>
    /// Thrown when a request to the diagnostic server cannot be carried out
    /// </summary>
    public class CommunicationException : Exception
    {
        public CommunicationException(string message) : base(message)
        {
        }

        public CommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
