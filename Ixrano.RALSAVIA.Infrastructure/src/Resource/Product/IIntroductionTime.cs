using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.Product
{
    /// <summary>
    /// Represents a Introduction time entry
    /// </summary>
    public interface IIntroductionTime
    {
        /// <summary>
        /// SOP value
        /// </summary>
        uint Sop { get; }

        /// <summary>
        /// Ecu reference
        /// </summary>
        string EcuReference { get; }

        /// <summary>
        /// List of required fpcs
        /// </summary>
        List<IFpc> RequiredFpcs { get; }
    }
}
