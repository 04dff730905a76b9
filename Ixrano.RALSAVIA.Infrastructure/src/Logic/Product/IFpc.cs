namespace Ixrano.RALSAVIA.Infrastructure.Logic.Product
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
