/*
 * Reports a problem with a package's expected size during download. The class is internal, but it
 * derives from the public DownloadFailedException, so callers outside the assembly can catch it
 * only as that base type.
 */
using System;
using System.Runtime.Serialization;

namespace Ixrano.Taldanex.UpdateFramework.Exceptions
{
    /// <summary>
    /// Class describing an exception that would arrise when downloading that there was a problem getting expected length of
    /// the file when downloading package from update repository.
    /// </summary>
    [Serializable]
    class InvalidSizeOfDataException : DownloadFailedException
    {
        public InvalidSizeOfDataException() { }

        public InvalidSizeOfDataException(string message) : base(message) { }

        public InvalidSizeOfDataException(string message, Exception innerException) : base(message, innerException) { }

        protected InvalidSizeOfDataException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }
    }
}
