using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity
{
    public interface IRalsaviaPhysicalQuantityList
    {
        /// <summary>
        /// Physical quantity list identifier
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Physical quantity list name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Collection of Physical quantities in the Physical quantity list
        /// </summary>
        IReadOnlyDictionary<string, IRalsaviaPhysicalQuantity> PhysicalQuantities { get; }
    }
}
