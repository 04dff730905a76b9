/*
 * Keeps the in-memory list of drawn links between connectors and answers which link touches a
 * given connector or block. Lookups match connectors by Id rather than by reference and return the
 * first link found, so a connector on several links only ever yields the earliest one added.
 * Deleting a link also clears IsConnected on both of its ends. The list is exposed directly
 * through Connections, so callers such as the drag adorner add to it without going through
 * AddConnection.
 */
using System.Collections.Generic;
using System.Linq;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic
{
    public class ConnectionManager
    {
        private readonly List<Connection> _connectionsList;

        public ConnectionManager()
        {
            _connectionsList = new List<Connection>();
        }

        public List<Connection> Connections => _connectionsList;

        public void AddConnection(Connection connection)
        {
            _connectionsList.Add(connection);
        }

        /// <summary>
        /// Scans the list in insertion order and returns the first link whose Source or Target has
        /// the same Id as the given connector. Because connectors copied with the copy constructor
        /// keep their Id, such a copy finds the same link as the connector it came from. Returns
        /// null for a null connector or when nothing matches.
        /// </summary>
        public Connection GetConnection(Connector findConnector)
        {
            if (findConnector == null)
            {
                return null;
            }
            foreach (Connection connection in _connectionsList)
            {
                if (connection.Source.Id == findConnector.Id)
                {
                    return connection;
                }
                if (connection.Target.Id == findConnector.Id)
                {
                    return connection;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the link found for each input connector and then for each output connector of
        /// the item, skipping connectors with no link. An item whose inputs and outputs touch the
        /// same link would list it twice. A null item gives an empty list, not null.
        /// </summary>
        public List<Connection> GetConnections(UIItem item)
        {
            var returnList = new List<Connection>();

            if (item == null)
            {
                return returnList;
            }

            returnList.AddRange(item.InputConnectors.Select(GetConnection).Where(connection => connection != null));

            returnList.AddRange(item.OutputConnectors.Select(GetConnection).Where(connection => connection != null));

            return returnList;
        }

        /// <summary>
        /// For each input the far end is the link's Source; for each output it is the link's
        /// Target. The result therefore holds the connectors on other items wired to this one,
        /// inputs first, and is empty for a null item.
        /// </summary>
        public List<Connector> GetOppositeConnectorsFromItem(UIItem item)
        {
            var returnList = new List<Connector>();
            if (item == null)
            {
                return returnList;
            }
                foreach (var itemInputConnector in item.InputConnectors)
                {
                    var finned = GetConnection(itemInputConnector);
                    if (finned != null && finned.Source != null)
                    {
                        returnList.Add(finned.Source);
                    }
                }
                foreach (var itemOutputConnector in item.OutputConnectors)
                {
                    var finned = GetConnection(itemOutputConnector);
                    if (finned != null && finned.Target != null)
                    {
                        returnList.Add(finned.Target);
                    }
                }
            return returnList;
        }

        /// <summary>
        /// Only a link that is still in the list is removed, so a second call with the same link is
        /// ignored and does not touch the connectors' IsConnected flags.
        /// </summary>
        public void DeleteConnection(Connection connection)
        {
            if (connection != null && Connections.Contains(connection))
            {
                Connections.Remove(connection);
                if (connection.Target != null)
                {
                    connection.Target.IsConnected = false;
                }
                if (connection.Source != null)
                {
                    connection.Source.IsConnected = false;
                }
            }
        }

        /// <summary>
        /// Removes only the first link touching the connector. The loop returns right after Remove,
        /// so the enumerator never advances over the changed list.
        /// </summary>
        public void DeleteConnection(Connector connector)
        {
            if (connector == null)
            {
                return;
            }
            foreach (Connection connection in _connectionsList)
            {
                if (connection.Source.Id == connector.Id || connection.Target.Id == connector.Id)
                {
                    _connectionsList.Remove(connection);
                    if (connection.Target != null)
                    {
                        connection.Target.IsConnected = false;
                    }
                    if (connection.Source != null)
                    {
                        connection.Source.IsConnected = false;
                    }
                    return;
                }
            }
        }
    }
}
