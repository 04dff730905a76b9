namespace Ixrano.RALSAVIA.Infrastructure.Resource.Protocol
{
    /// <summary>
    /// Interface for represents a single Ecu
    /// </summary>
    public interface IEcu
    {
        /// <summary>
        /// Ecu Name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Complete number
        /// </summary>
        string CompleteNumber { get; }
        /// <summary>
        /// Ralsavia Ecu protocol name
        /// </summary>
        string RalsaviaEcuProtocol { get; }
    }
}
