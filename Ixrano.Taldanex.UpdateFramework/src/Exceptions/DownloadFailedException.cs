/*
 * Base type for download errors. It derives from UpdateFrameworkException and is the parent of
 * both the canceled-download and the invalid-size exceptions, so one catch of this type covers
 * every download failure.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that would arrise when downloading a package from an
    /// update repository fails for an unknown reason.
    /// </summary>
    [Serializable]
    public class DownloadFailedException : UpdateFrameworkException
    {
        public DownloadFailedException() { }

        public DownloadFailedException(string message) : base(message) { }

        public DownloadFailedException(string message, Exception innerException) : base(message, innerException) { }

        protected DownloadFailedException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
