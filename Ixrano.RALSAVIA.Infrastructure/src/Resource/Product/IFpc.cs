namespace Ixrano.RALSAVIA.Infrastructure.Resource.Product
{
    /// <summary>
    /// Represents a fpc
    /// </summary>
    public interface IFpc
    {
        /// <summary>
        /// Fpc family value
        /// </summary>
        ushort FpcFamily { get; }

        /// <summary>
        /// Fpc execution value
        /// </summary>
        string FpcExecution { get; }
    }
}
