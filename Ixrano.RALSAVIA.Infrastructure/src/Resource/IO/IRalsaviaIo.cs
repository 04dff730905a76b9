using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource.PhysicalQuantity;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.IO
{
    /// <summary>
    /// Represents a BIC IO
    /// </summary>
    public interface IRalsaviaIo
    {
        /// <summary>
        /// Name of the bic io
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Reference to IO in related ECU
        /// </summary>
        string IoRef { get; }

        /// <summary>
        /// Io reference
        /// </summary>
        IIo Io { get; set; }

        /// <summary>
        /// Physical pin
        /// </summary>
        string PhysicalPin { get; }

        /// <summary>
        /// Base unit of the existing Io        
        /// </summary>
        IRalsaviaUnit BaseUnit { get; }

        /// <summary>
        /// Display units supported by the existing Io
        /// </summary>
        IReadOnlyList<IRalsaviaUnit> DisplayUnits { get; }

        /// <summary>
        /// User functions
        /// </summary>
        List<IUserFunction> UserFunctions { get; set; }

        /// <summary>
        /// Reference to user functions
        /// </summary>
        List<string> UserFunctionsRefs { get; set; }

        /// <summary>
        /// Product variant condition
        /// </summary>
        string ProductVariantCondition { get; }
    }
}
