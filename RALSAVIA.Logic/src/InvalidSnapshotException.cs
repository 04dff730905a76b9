using System;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Represents a generic error that occurs when a snapshot is tampered with.
    /// Likely thrown when too much internal data is accessed.
    /// </summary>
    public class InvalidSnapshotException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InvalidSnapshotException() : base() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The error message.</param>
        public InvalidSnapshotException(string message) : base(message) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public InvalidSnapshotException(string message, Exception innerException) : base(message, innerException) { }
    }
}
