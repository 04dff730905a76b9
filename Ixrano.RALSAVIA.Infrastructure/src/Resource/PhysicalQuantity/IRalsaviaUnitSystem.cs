using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity
{
    /// <summary>
    /// This interface specifies a unit system
    /// Is associated with an ecu protocol
    /// </summary>
    public interface IRalsaviaUnitSystem
    {
        /// <summary>
        /// Unit system identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Unit system name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Unit system name presentation
        /// </summary>
        string NamePresentation { get; }

        /// <summary>
        /// Collection of Units belonging to the Unit system
        /// </summary>
        IReadOnlyDictionary<string, IRalsaviaUnit> Units { get; }
    }
}
