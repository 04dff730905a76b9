/*
 * One selectable execution of an expansion unit, as listed in IExpansionUnit.Executions.
 */
namespace Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits
{
    public interface IExpansionUnitExecution
    {
        /// <summary>
        /// Name of the execution
        /// </summary>
        string Name { get; }
        string NamePresentation { get; }
        string Description { get; }
        /// <summary>
        /// Reconfig id and value pair for this execution.
        /// </summary>
        IReconfig Reconfig { get; }
        /// <summary>
        /// FPC variant
        /// </summary>
        string FPCVariant { get; }
        /// <summary>
        /// Settable, as is ProductVariantCondition; the other members are read-only.
        /// </summary>
        string TreeNodeSpecificationReference { get; set; }
        string ProductVariantCondition { get; set; }
    }
}
