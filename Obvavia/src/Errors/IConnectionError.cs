using Obvavia.Graph;

namespace Obvavia.Errors
{
    /// <summary>
    /// Represents a error from a connection.
    /// </summary>
    public interface IConnectionError : IBicLanguageError
    {
        /// <summary>
        /// The connection that is the cause of this error.
        /// </summary>
        IConnection AffectedConnection { get; }
    }
}
