/*
 * Reports failures of the install algorithm. The class is internal to its assembly and derives
 * from Exception directly, not from UpdateFrameworkException, so handlers for the framework's base
 * exception type do not catch it.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that would arrise when the install algorithm fails.
    /// </summary>
    [Serializable]
    class InstallAlgorithmException : Exception
    {
        public InstallAlgorithmException() { }

        public InstallAlgorithmException(string message) : base(message) { }

        public InstallAlgorithmException(string message, Exception innerException) : base(message, innerException) { }

        protected InstallAlgorithmException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
