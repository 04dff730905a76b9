using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.Taldanex.Infrastructure;
using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Resource.ExpansionUnits
{
    /// <summary>
    /// This class contains protocol information about an expansion unit.
    /// </summary>
    /// <seealso cref="IExpansionUnitProtocol" />
    internal class ExpansionUnitProtocol : IExpansionUnitProtocol
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpansionUnitProtocol"/> class.
        /// </summary>
        /// <param name="expansionUnitProtocol">The expansion unit protocol.</param>
        internal ExpansionUnitProtocol(IPLC expansionUnitProtocol)
        {
            Name = expansionUnitProtocol.GetAttribute("Name").ToString();
            ExpansionUnits = new List<IExpansionUnit>();

            foreach (var expansionUnitPlc in expansionUnitProtocol.Children)
            {
                if (expansionUnitPlc.Type == "ExpansionUnit")
                    ExpansionUnits.Add(new ExpansionUnit(expansionUnitPlc));
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the expansion units.
        /// </summary>
        public List<IExpansionUnit> ExpansionUnits { get; }
    }
}
