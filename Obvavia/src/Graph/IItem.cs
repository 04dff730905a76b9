namespace Obvavia.Graph
{
    /// <summary>
    /// Represents a graph item.
    /// </summary>
    public interface IItem : IGraphBase<ISchema>, IErrorInformation
    {
        /// <summary>
        /// Input conectors.
        /// </summary>
        IConnector[] InputConnectors { get; }

        /// <summary>
        /// Output connectors.
        /// </summary>
        IConnector[] OutputConnectors { get; }
    }
}
