/*
 * Signals a failed JSON read of a message definition and keeps the underlying failure as its inner
 * exception.
 */
using System;

namespace Ixrano.Message.Serialization.Json
{
    public class MessageDefinitionSerializationException : Exception
    {
        public MessageDefinitionSerializationException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
