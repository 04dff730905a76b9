using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that will be raised when for some reason an install structure is invalid.
    /// </summary>
    [Serializable]
    public class InvalidInstallStructureException : UpdateFrameworkException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidInstallStructureException() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidInstallStructureException(string message) : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidInstallStructureException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected InvalidInstallStructureException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
