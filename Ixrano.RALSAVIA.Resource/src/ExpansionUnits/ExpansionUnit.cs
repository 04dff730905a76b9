using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.Taldanex.Infrastructure;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Resource.ExpansionUnits
{
    /// <summary>
    /// This class contains information about an expansion unit.
    /// </summary>
    /// <seealso cref="IExpansionUnit" />
    internal class ExpansionUnit : IExpansionUnit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpansionUnit"/> class.
        /// </summary>
        /// <param name="expansionUnit">The expansion unit.</param>
        internal ExpansionUnit(IPLC expansionUnit)
        {
            Name = expansionUnit.GetAttribute("Name").ToString();
            NamePresentation = expansionUnit.GetAttribute("NamePresentation").ToString();
            FPC = expansionUnit.GetAttribute("FPC").ToString();
            Executions = new List<IExpansionUnitExecution>();

            if (expansionUnit.HasAttribute("ProductVariantConditionRef"))
            {
                ProductVariantCondition = expansionUnit.GetAttribute("ProductVariantConditionRef").ToString();
            }

            foreach (var executionPlc in expansionUnit.Children)
            {
                if (executionPlc.Type == "ExpansionUnitExecution")
                    Executions.Add(new ExpansionUnitExecution(executionPlc));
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
        /// Gets or sets the product variant condition.
        /// </summary>
        public string ProductVariantCondition { get; set; }

        /// <summary>
        /// Gets the FPC.
        /// </summary>
        public string FPC { get; }

        /// <summary>
        /// Gets the executions.
        /// </summary>
        public List<IExpansionUnitExecution> Executions { get; }
    }
}
