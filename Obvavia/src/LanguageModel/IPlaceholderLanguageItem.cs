namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a placeholder item.
    /// </summary>
    public interface IPlaceholderLanguageItem : ILanguageItem
    {
        /// <summary>
        /// Adds an input connector.
        /// </summary>
        /// <returns>Returns the new connector. Null if no connector could be added.</returns>
        Graph.IConnector AddInputConnector();
        
        /// <summary>
        /// Removes an input connector.
        /// </summary>
        /// <param name="connectorToRemove">The connector that is to be removed from the compilable item.</param>
        bool RemoveInputConnector(Graph.IConnector connectorToRemove);

        /// <summary>
        /// Adds an output connector.
        /// </summary>
        /// <returns>Returns the new connector. Null if no connector could be added.</returns>
        Graph.IConnector AddOutputConnector();
        
        /// <summary>
        /// Removes an output connector.
        /// </summary>
        /// <param name="connectorToRemove">The connector that is to be removed from the compilable item.</param>
        bool RemoveOutputConnector(Graph.IConnector connectorToRemove);
    }
}
