using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.ExpansionUnits
{
    /// <summary>
    /// This class contains information about different variants of expansion units.
    /// </summary>
    /// <seealso cref="IExpansionUnitExecution" />
    internal class ExpansionUnitExecution : IExpansionUnitExecution
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpansionUnitExecution"/> class.
        /// </summary>
        /// <param name="expansionUnitExecution">The expansion unit execution.</param>
        internal ExpansionUnitExecution(IPLC expansionUnitExecution)
        {
            Name = expansionUnitExecution.GetAttribute("Name").ToString();
            NamePresentation = expansionUnitExecution.GetAttribute("NamePresentation").ToString();
            FPCVariant = expansionUnitExecution.GetAttribute("FPCVariant").ToString();

            if (expansionUnitExecution.HasAttribute("Description"))
            {
                Description = expansionUnitExecution.GetAttribute("Description").ToString();
            }

            if (expansionUnitExecution.HasAttribute("RALSAVIATreeNodeSpecificationRef"))
            {
                TreeNodeSpecificationReference = expansionUnitExecution.GetAttribute("RALSAVIATreeNodeSpecificationRef").ToString();
            }

            if (expansionUnitExecution.HasAttribute("ProductVariantConditionRef"))
            {
                ProductVariantCondition = expansionUnitExecution.GetAttribute("ProductVariantConditionRef").ToString();
            }

            foreach (var reconfigPlc in expansionUnitExecution.Children)
            {
                if (reconfigPlc.Type == "Reconfig")
                    Reconfig = new Reconfig(reconfigPlc);
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the name presentation.
        /// </summary>
        public string NamePresentation { get; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the reconfiguration.
        /// </summary>
        public IReconfig Reconfig { get; }

        /// <summary>
        /// Gets the FPC variant.
        /// </summary>
        public string FPCVariant { get; }

        /// <summary>
        /// Gets or sets the tree node specification reference.
        /// </summary>
        public string TreeNodeSpecificationReference { get; set; }

        /// <summary>
        /// Gets or sets the product variant condition.
        /// </summary>
        public string ProductVariantCondition { get; set; }
    }
}
