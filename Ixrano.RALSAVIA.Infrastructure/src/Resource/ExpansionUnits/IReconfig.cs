namespace Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits
{
    /// <summary>
    /// Reconfig data specifications
    /// </summary>
    public interface IReconfig
    {
        /// <summary>
        /// Reconfig id
        /// </summary>
        string ReconfigID { get; }

        /// <summary>
        /// Reconfig value
        /// </summary>
        string ReconfigValue { get; }
    }
}
