using System;
using System.Collections.Generic;

namespace Ralsavia.Model.Schematics
{
    /// <summary>
    /// Represents a group of connectors with different usages shown as only one connector.
    /// </summary>
    public interface IConnectorGroup : IEnumerable<IConnector>
    {
        /// <summary>
        /// Gets the usage of all connectors in this group.
        /// </summary>
        /// <value>
        /// The usage.
        /// </value>
        ConnectorUsage Usage { get; }
        
        /// <summary>
        /// Gets the direction of the connector.
        /// </summary>
        /// <value>
        /// The direction.
        /// </value>
        SignalDirection Direction { get; }

        /// <summary>
        /// Gets the possible signal type for all connectors in this group.
        /// </summary>
        /// <value>
        /// The possible signal type for all connectors in this group.
        /// </value>
        PossibleSignalType PossibleSignalType { get; }

        /// <summary>
        /// Gets the count of connectors in this group.
        /// </summary>
        /// <value>
        /// The count of connectors in this group.
        /// </value>
        Int32 Count { get; }

        /// <summary>
        /// Gets the connector at the specified index in this group.
        /// </summary>
        IConnector this[Int32 index] { get; }
    }
}
