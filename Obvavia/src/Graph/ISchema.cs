namespace Obvavia.Graph
{
    /// <summary>
    /// Represents a graph shema.
    /// </summary>
    public interface ISchema : IGraphBase<object>
    {
        /// <summary>
        /// Items.
        /// </summary>
        IItem[] Items { get; }

        /// <summary>
        /// Connections.
        /// </summary>
        IConnection[] Connections { get; }

        /// <summary>
        /// Schema internal input connectors.
        /// </summary>
        IConnector[] SchemaInternalInputConnectors { get; }
        
        /// <summary>
        /// Schema internal output connectors.
        /// </summary>
        IConnector[] SchemaInternalOutputConnectors { get; }

        /// <summary>
        /// Create a add item (must be used to add items to the shema).
        /// </summary>
        /// <param name="templateItem">Template object of the new item.</param>
        /// <returns>The created item.</returns>
        IItem CreateAndAddItem(IItem templateItem);
        
        /// <summary>
        /// Removes the item referenced by the parameter.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        bool RemoveItem(IItem item);
        
        /// <summary>
        /// Clear all items.
        /// </summary>
        void ClearAll();

        /// <summary>
        /// Create a connection and connect two connectors.
        /// </summary>
        /// <param name="connector1">A connector.</param>
        /// <param name="connector2">Another connector.</param>
        /// <returns>The created connection.</returns>
        IConnection Connect(IConnector connector1, IConnector connector2);

        /// <summary>
        /// Disconnect the specified connection.
        /// </summary>
        /// <param name="connection">The connection to disconnect.</param>
        /// <returns></returns>
        bool Disconnect(IConnection connection);
    }
}
