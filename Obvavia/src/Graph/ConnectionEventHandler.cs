namespace Obvavia.Graph
{
    /// <summary>
    /// Handles a connection that was created or removed in a schema.
    /// </summary>
    internal delegate void ConnectionEventHandler(Schema sender, Connector source, Connector destination);

    /// <summary>
    /// Handles an item that was created in or removed from a schema.
    /// </summary>
    internal delegate void ItemEventHandler(Schema sender, Item item);
}
