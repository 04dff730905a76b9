/*
 * Root of the framework's public exception types, so a single catch of it covers download,
 * install, structure and cancellation errors. The protected constructor lets the runtime
 * serializer rebuild instances, and subclasses chain to it.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Base class for framework specific exceptions
    /// </summary>
    [Serializable]
    public class UpdateFrameworkException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
       public UpdateFrameworkException() { }

       public UpdateFrameworkException(string message) : base(message) { }

       public UpdateFrameworkException(string message, Exception innerException) : base(message, innerException) { }

       protected UpdateFrameworkException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
       {
       }
    }
}
