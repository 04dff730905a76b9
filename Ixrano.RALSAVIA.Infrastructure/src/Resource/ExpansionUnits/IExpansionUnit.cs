using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits
{
    /// <summary>
    /// Expansion unit interface
    /// </summary>
    public interface IExpansionUnit
    {
        /// <summary>
        /// Name of the expansion unit
        /// </summary>
        string Name { get; }
        string NamePresentation { get; }
        string ProductVariantCondition { get; set; }
        /// <summary>
        /// Fpc of the expansion unit
        /// </summary>
        string FPC { get; }
        /// <summary>
        /// List of expansion unit executions
        /// </summary>
        List<IExpansionUnitExecution> Executions { get; }
    }
}
