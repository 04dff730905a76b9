namespace Ixrano.RALSAVIA.Infrastructure.Resource.Protocol
{
    /// <summary>
    /// This interface specifies an identical ecu
    /// </summary>
    public interface IIdenticalEcu
    {
        /// <summary>
        /// Name of this identical ecu
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Master complete number
        /// </summary>
        string MasterCompleteNumber { get; }
    }
}
