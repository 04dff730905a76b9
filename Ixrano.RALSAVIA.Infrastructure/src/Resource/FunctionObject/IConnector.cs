namespace Ixrano.RALSAVIA.Infrastructure.Resource.FunctionObject
{
    /// <summary>
    /// Connector in a function interface or function object
    /// </summary>
    public interface IConnector
    {
        /// <summary>
        /// Name of the connector
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Presentation name of the connector
        /// </summary>
        string NamePresentation { get; }
    }
}
