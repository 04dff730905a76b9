/*
 * Reports failures of file system access. The class has no access modifier, so it is internal to
 * its assembly. It derives from Exception directly, so handlers for UpdateFrameworkException do
 * not catch it.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.FileSystem
{
    [Serializable]
    class FileSystemCommunicatorException : Exception
    {
        public FileSystemCommunicatorException() { }

        public FileSystemCommunicatorException(string message) : base(message) { }

        public FileSystemCommunicatorException(string message, Exception innerException) : base(message, innerException) { }

        protected FileSystemCommunicatorException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
