using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits
{
    /// <summary>
    /// Expansion unit protocol interface 
    /// </summary>
    public interface IExpansionUnitProtocol
    {
        /// <summary>
        /// Name of the expansion unit protocol
        /// </summary>
        string Name { get; }
        /// <summary>
        /// List of expansion units
        /// </summary>
        List<IExpansionUnit> ExpansionUnits { get; }
    }
}
