using System.Collections.Generic;
using System.Linq;
using Obvavia.Errors;

namespace Obvavia.Graph
{
    /// <summary>
    /// A schema: items and the connections between their connectors. The schema of a function object
    /// also holds the schema internal connectors, the inner sides of the function object's connectors.
    /// </summary>
    internal class Schema : GraphBase<object>, ISchema
    {
        protected readonly List<Item> _items = new List<Item>();
        private readonly List<Connection> _connections = new List<Connection>();
        private readonly List<Connector> _schemaInternalInputConnectors = new List<Connector>();
        private readonly List<Connector> _schemaInternalOutputConnectors = new List<Connector>();

        public event ItemEventHandler ItemCreated;
        public event ItemEventHandler ItemRemoved;
        public event ConnectionEventHandler ConnectionCreated;
        public event ConnectionEventHandler ConnectionRemoved;

        public Schema(object parent) : base(parent)
        {
        }

        public Item[] Items => _items.ToArray();

        public Connection[] Connections => _connections.ToArray();

        /// <summary>
        /// The inner sides of the function object's input connectors; signals enter the schema here.
        /// </summary>
        public Connector[] SchemaInternalInputConnectors => _schemaInternalInputConnectors.ToArray();

        /// <summary>
        /// The inner sides of the function object's output connectors; signals leave the schema here.
        /// </summary>
        public Connector[] SchemaInternalOutputConnectors => _schemaInternalOutputConnectors.ToArray();

        IItem[] ISchema.Items => Items.Cast<IItem>().ToArray();

        IConnection[] ISchema.Connections => Connections.Cast<IConnection>().ToArray();

        IConnector[] ISchema.SchemaInternalInputConnectors => SchemaInternalInputConnectors.Cast<IConnector>().ToArray();

        IConnector[] ISchema.SchemaInternalOutputConnectors => SchemaInternalOutputConnectors.Cast<IConnector>().ToArray();

        IItem ISchema.CreateAndAddItem(IItem templateItem) => CreateAndAddItem(templateItem);

        IConnection ISchema.Connect(IConnector connector1, IConnector connector2) => Connect(connector1, connector2);

        /// <summary>
        /// The errors of the schema itself, of its items and of its connections.
        /// </summary>
        public override BicLanguageError[] LanguageErrors =>
            base.LanguageErrors.Concat(_items.SelectMany(i => i.LanguageErrors)).Concat(_connections.SelectMany(c => c.LanguageErrors)).ToArray();

        public override bool HasErrors => LanguageErrors.Length > 0;

        /// <summary>
        /// Adds a replica of the template item to this schema.
        /// </summary>
        public Item CreateAndAddItem(IItem templateItem)
        {
            var newItem = ((Item)templateItem).ReplicateForSchema((LanguageModel.Schema)this);
            _items.Add(newItem);
            SendItemCreatedEvent(this, newItem);
            return newItem;
        }

        public bool RemoveItem(IItem item)
        {
            if (!(item is Item itemToRemove) || !_items.Contains(itemToRemove))
            {
                return false;
            }

            foreach (var connector in itemToRemove.InputConnectors.Concat(itemToRemove.OutputConnectors).Where(c => c.IsConnected))
            {
                Disconnect(connector.ConnectedTo);
            }

            _items.Remove(itemToRemove);
            SendItemRemovedEvent(this, itemToRemove);
            return true;
        }

        public void ClearAll()
        {
            foreach (var item in Items)
            {
                RemoveItem(item);
            }

            foreach (var connection in Connections)
            {
                Disconnect(connection);
            }
        }

        /// <summary>
        /// Connects an output connector (the source) to an input connector (the destination) of this
        /// schema. Returns null when the two can not be connected: not an output and an input, not of
        /// this schema, or one of them is connected already.
        /// </summary>
        public Connection Connect(IConnector connector1, IConnector connector2)
        {
            if (!(connector1 is Connector source) || !(connector2 is Connector destination) ||
                source.Direction != ConnectorDirection.Output || destination.Direction != ConnectorDirection.Input ||
                source.Schema != this || destination.Schema != this ||
                source.IsConnected || destination.IsConnected)
            {
                return null;
            }

            var connection = new Connection(this, source, destination);
            source.ConnectedTo = connection;
            destination.ConnectedTo = connection;
            _connections.Add(connection);

            SendConnectionCreatedEvent(this, source, destination);

            destination.UpdateConnectorProperties();
            source.UpdateConnectorProperties();
            return connection;
        }

        public bool Disconnect(IConnection connection)
        {
            if (!(connection is Connection connectionToRemove) || !_connections.Remove(connectionToRemove))
            {
                return false;
            }

            var source = connectionToRemove.Source;
            var destination = connectionToRemove.Destination;
            source.ConnectedTo = null;
            destination.ConnectedTo = null;
            connectionToRemove.Detach();

            SendConnectionRemovedEvent(this, source, destination);

            destination.UpdateConnectorProperties();
            source.UpdateConnectorProperties();
            return true;
        }

        internal void Detach()
        {
            Parent = null;
        }

        internal void AddSchemaInternalConnector(Connector connector)
        {
            // The inner side of an input of the function object is an output inside the schema.
            (connector.Direction == ConnectorDirection.Output ? _schemaInternalInputConnectors : _schemaInternalOutputConnectors).Add(connector);
        }

        internal void RemoveSchemaInternalConnector(Connector connector)
        {
            _schemaInternalInputConnectors.Remove(connector);
            _schemaInternalOutputConnectors.Remove(connector);
        }

        protected void SendItemCreatedEvent(Schema sender, Item item)
        {
            ItemCreated?.Invoke(sender, item);
        }

        protected void SendItemRemovedEvent(Schema sender, Item item)
        {
            ItemRemoved?.Invoke(sender, item);
        }

        protected void SendConnectionCreatedEvent(Schema sender, Connector source, Connector destination)
        {
            ConnectionCreated?.Invoke(sender, source, destination);
        }

        protected void SendConnectionRemovedEvent(Schema sender, Connector source, Connector destination)
        {
            ConnectionRemoved?.Invoke(sender, source, destination);
        }
    }
}
