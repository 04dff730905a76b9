using Ixrano.RALSAVIA.Infrastructure.Resource.ExpansionUnits;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.ExpansionUnits
{
    /// <summary>
    /// This class contains information of a reconfiguration of ECU that contains additional expansion unit.
    /// </summary>
    /// <seealso cref="IReconfig" />
    internal class Reconfig : IReconfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Reconfig"/> class.
        /// </summary>
        /// <param name="reconfig">The reconfig.</param>
        internal Reconfig(IPLC reconfig)
        {
            ReconfigID = reconfig.GetAttribute("ReconfigID").ToString();
            ReconfigValue = reconfig.GetAttribute("ReconfigValue").ToString();
        }

        /// <summary>
        /// Gets the reconfig identifier.
        /// </summary>
        public string ReconfigID { get; }

        /// <summary>
        /// Gets the reconfig value.
        /// </summary>
        public string ReconfigValue { get; }
    }
}
