using System;
using Ixrano.Units.Interface;

namespace Obvavia.Graph
{
    /// <summary>
    /// Represents a connector.
    /// </summary>
    public interface IConnector : IGraphBase<IItem>, IEquatable<IGraphBase<IItem>>
    {
        /// <summary>
        /// Retrieves the direction of the connector.
        /// </summary>
        ConnectorDirection Direction { get; }

        /// <summary>
        /// Retrieves the type of the connector.
        /// </summary>
        ConnectorType Type { get; }

        /// <summary>
        /// Is true if this connector is connected to another connector.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Retrieves the connection if this connector is connected to something.
        /// </summary>
        IConnection ConnectedTo { get; }

        /// <summary>
        /// Retrieves the opposite connector to the one that is connected to this connector.
        /// For example, if this connector is an input connector,
        /// this method retrieves the connector that this input connector is connected to (the opposite).
        /// </summary>
        IConnector OppositeConnector { get; }

        /// <summary>
        /// Retrieves the possible signal type restriction.
        /// </summary>
        PossibleSignalType PossibleSignalType { get; }

        /// <summary>
        /// Retrieves the current type of this connector.
        /// </summary>
        SignalType SignalType { get; }

        /// <summary>
        /// Retrieves the connector usage.
        /// </summary>
        ConnectorUsage ConnectorUsage { get; }

        /// <summary>
        /// Retrieves the unit used by this connector.
        /// </summary>
        IUnit Unit { get; }
    }
}
