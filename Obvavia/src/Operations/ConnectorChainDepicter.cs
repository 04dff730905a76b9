/*
 * Builds the ordered list of connectors a signal passes through, starting at the source endpoint
 * found by ConnectionEndpointResolver. From each connector the walk crosses to its opposite
 * connector unless it has just come from there, and otherwise follows the attached connection to
 * its Destination. It ends when it reaches a connector already in the list.
 */
namespace Obvavia.Operations
{
    using System.Collections.Generic;
    using Obvavia.Errors.Exceptions;
    using Obvavia.Graph;
    using Obvavia.Graph.GraphAbstractions;

    internal class ConnectorChainDepicter
    {
        public static ConnectorChain DepictConnectorChain(Connection connection)
        {
            // Null is returned both for a null connection and when the source walk stops at a
            // loop.
            if (connection == null)
            {
                return null;
            }

            var sourceConnector = ConnectionEndpointResolver.FindSourceEndpointConnector(connection);
            if (sourceConnector != null)
            {
                return CreateConnectorChain(sourceConnector);
            }

            return null;
        }

        private static ConnectorChain CreateConnectorChain(Connector sourceConnector)
        {
            var chainOfConnectors = new List<Connector>();

            CreateConnectorChain(chainOfConnectors, sourceConnector);

            return new ConnectorChain(chainOfConnectors);
        }

        private static void CreateConnectorChain(List<Connector> chainOfConnectors, Connector connector)
        {
            if (connector == null)
            {
                throw new InternalErrorException("Found a connection where one of the connectors was a null pointer when depicting connector chain.");
            }

            // Meeting a connector again ends the chain, which is also how a path that cycles back
            // terminates.
            if (chainOfConnectors.Contains(connector))
            {
                return;
            }

            chainOfConnectors.Add(connector);

            if (connector.OppositeConnector != null)
            {
                // Crossing is skipped only when this connector is connected and the previous entry
                // is its opposite, meaning the walk has just crossed over and must now leave along
                // the connection.
                if ((connector.IsConnected == false || chainOfConnectors[chainOfConnectors.Count - 2] != connector.OppositeConnector))
                {
                    CreateConnectorChain(chainOfConnectors, connector.OppositeConnector);
                    return;
                }
            }

            // Opposite connector is always null for external connectors
            if (connector.ConnectedTo == null)
            {
                throw new InternalErrorException("Found item external connector belonging to item other than function object that's not connected to anything when depicting connector chain.");
            }

            // Following Destination keeps the chain moving from source toward receiver.
            CreateConnectorChain(chainOfConnectors, connector.ConnectedTo.Destination);
        }
    }
}
