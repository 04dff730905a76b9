/*
 * Follows a connection through linked connector pairs to the connector where the path really ends,
 * either toward the source or toward the destination. A connector with an OppositeConnector is a
 * pass-through: the walk hops to the opposite side and, if that side is connected, continues along
 * its connection's Source or Destination. The walk stops at a connector with no opposite or at an
 * unconnected opposite, and returns null when it meets an opposite it has already visited.
 */
namespace Obvavia.Operations
{
    using System;
    using System.Collections.Generic;
    using Obvavia.Errors.Exceptions;
    using Obvavia.Graph;

    internal class ConnectionEndpointResolver
    {
        public static Connector FindSourceEndpointConnector(Connection connection)
        {
            // A connection must have both ends set; a missing source is treated as an internal
            // error, not as an empty result.
            if (connection.Source == null)
            {
                throw new InternalErrorException("Found connection with no source connector when trying to find endpoint connector.");
            }

            if (connection.Source.OppositeConnector == null)
            {
                return connection.Source;
            }

            // Example: source A has opposite B, and B is connected by a connection whose Source D
            // has no opposite, so D is returned.
            return FindSourceEndpointConnector(connection.Source.OppositeConnector, new List<Guid>());
        }

        private static Connector FindSourceEndpointConnector(Connector oppositeConnector, List<Guid> listOfTraversedConnectorGuids)
        {
            if (!oppositeConnector.IsConnected)
            {
                return oppositeConnector;
            }

            if (listOfTraversedConnectorGuids.Contains(oppositeConnector.UniqueId))
            {
                // Loop detected, stop travesing.
                return null;
            }

            // Recorded before moving on, so a path that comes back to this connector is caught on
            // the next visit.
            listOfTraversedConnectorGuids.Add(oppositeConnector.UniqueId);
            var connectorToTraverse = oppositeConnector.ConnectedTo.Source;

            if (connectorToTraverse.OppositeConnector != null)
            {
                return FindSourceEndpointConnector(connectorToTraverse.OppositeConnector, listOfTraversedConnectorGuids);
            }

            return connectorToTraverse;
        }

        public static Connector FindDestinationEndpointConnector(Connection connection)
        {
            if (connection.Destination == null)
            {
                throw new InternalErrorException("Found connection with no destination connector when trying to find endpoint connector.");
            }

            if (connection.Destination.OppositeConnector == null)
            {
                return connection.Destination;
            }

            return FindDestinationEndpointConnector(connection.Destination.OppositeConnector, new List<Guid>());
        }

        /// <summary>
        /// Mirrors the source walk but follows each connection's Destination, so the result is the
        /// far receiving end.
        /// </summary>
        private static Connector FindDestinationEndpointConnector(Connector oppositeConnector, List<Guid> listOfTraversedConnectorGuids)
        {
            if (!oppositeConnector.IsConnected)
            {
                return oppositeConnector;
            }

            if (listOfTraversedConnectorGuids.Contains(oppositeConnector.UniqueId))
            {
                // Loop detected, stop travesing.
                return null;
            }

            listOfTraversedConnectorGuids.Add(oppositeConnector.UniqueId);
            // The traversed list is shared through the whole recursion, so loop detection covers
            // every hop of one call.
            var connectorToTraverse = oppositeConnector.ConnectedTo.Destination;

            if (connectorToTraverse.OppositeConnector != null)
            {
                return FindDestinationEndpointConnector(connectorToTraverse.OppositeConnector, listOfTraversedConnectorGuids);
            }

            return connectorToTraverse;
        }
    }
}
