namespace Ixrano.RALSAVIA.Infrastructure.Resource.DTC
{
    /// <summary>
    /// Represents a diagnostic trouble code
    /// </summary>
    public interface IDtc
    {
        /// <summary>
        /// Ixrano defined id
        /// </summary>
        uint Id { get; }
    }
}
