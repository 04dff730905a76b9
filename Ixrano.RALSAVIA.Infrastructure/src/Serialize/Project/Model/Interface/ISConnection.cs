namespace Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface
{
    public interface ISConnection
    {
        /// <summary>
        /// Source connector
        /// </summary>
        ISConnector Source { get; }

        /// <summary>
        /// Target connector
        /// </summary>
        ISConnector Target { get; }
    }
}
