using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// Represents a connection between two connectors.
    /// </summary>
    public interface IConnection : IGraphBase<ISchema>, IEquatable<IGraphBase<ISchema>>, IErrorInformation
    {
        /// <summary>
        /// Retrieves the connector that is the source of this connection.
        /// </summary>
        IConnector Source { get; }

        /// <summary>
        /// Retrieves the item that the source connector belongs to.
        /// </summary>
        IItem SourceItem { get; }

        /// <summary>
        /// Retrieves the connector that is the destination of this connection.
        /// </summary>
        IConnector Destination { get; }

        /// <summary>
        /// Retrieves the item that the destination connector belongs to.
        /// </summary>
        IItem DestinationItem { get; }
    }
}
