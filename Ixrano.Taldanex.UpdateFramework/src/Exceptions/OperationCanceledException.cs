/*
 * Signals that a framework operation was canceled. Its name matches
 * System.OperationCanceledException, and inside this namespace the short name binds to this class,
 * so catching the system type there needs its full name. The two types are unrelated.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that would arrise when an oepration by the framework gets canceled.
    /// </summary>
    [Serializable]
    public class OperationCanceledException : UpdateFrameworkException
    {
        public OperationCanceledException() { }

        public OperationCanceledException(string message) : base(message) { }

        public OperationCanceledException(string message, Exception innerException) : base(message, innerException) { }

        protected OperationCanceledException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
