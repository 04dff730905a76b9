namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    /// <summary>
    /// Connection between 2 FO items
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Reference to source connector
        /// </summary>
        string SourceConnectorReference { get; }
        /// <summary>
        /// Reference to target connector
        /// </summary>
        string TargetConnectorReference { get; }
    }
}
