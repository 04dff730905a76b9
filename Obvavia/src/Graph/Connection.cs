namespace Obvavia.Graph
{
    /// <summary>
    /// A connection from a source connector (an output) to a destination connector (an input).
    /// </summary>
    internal class Connection : GraphBase<ISchema>, IConnection
    {
        public Connector Source { get; }

        public Connector Destination { get; }

        public Item SourceItem => Source?.Parent;

        public Item DestinationItem => Destination?.Parent;

        IConnector IConnection.Source => Source;

        IItem IConnection.SourceItem => SourceItem;

        IConnector IConnection.Destination => Destination;

        IItem IConnection.DestinationItem => DestinationItem;

        public Connection(Schema parent, Connector source, Connector destination) : base(parent)
        {
            Source = source;
            Destination = destination;
        }

        /// <summary>
        /// Follows this connection through the connectors of function objects (connector to its opposite
        /// connector and on along that one's connection) without passing any item. If the way leads back to
        /// this connection, all connections on the way form a loop of pure connections and are returned;
        /// else none.
        /// </summary>
        public Connection[] GetConnectionsOfPureConnectionLoop()
        {
            var connections = new System.Collections.Generic.List<Connection>();
            var connection = this;
            while (connection != null && !connections.Contains(connection))
            {
                connections.Add(connection);
                connection = connection.Destination?.OppositeConnector?.ConnectedTo;
            }

            return connection == this ? connections.ToArray() : new Connection[0];
        }

        internal void Detach()
        {
            Parent = null;
        }
    }
}
