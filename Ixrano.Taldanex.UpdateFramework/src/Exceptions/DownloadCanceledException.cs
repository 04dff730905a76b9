/*
 * Signals that a package download was canceled. It is a subclass of DownloadFailedException, so
 * handlers for failed downloads also catch it, and a catch for it must come before theirs.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    [Serializable]
    public class DownloadCanceledException : DownloadFailedException
    {
        public DownloadCanceledException() { }

        public DownloadCanceledException(string message) : base(message) { }

        public DownloadCanceledException(string message, Exception innerException) : base(message, innerException) { }

        protected DownloadCanceledException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
