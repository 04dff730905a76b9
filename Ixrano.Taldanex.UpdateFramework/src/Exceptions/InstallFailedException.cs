using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that will be raised when an installation fails.
    /// </summary>
    [Serializable]
    public class InstallFailedException : UpdateFrameworkException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallFailedException() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallFailedException(string message) : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallFailedException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected InstallFailedException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
