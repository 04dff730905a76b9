using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Protocol
{
    /// <summary>
    ///     Class containing fixed information about the agreement with Ixrano about RALSAVIA
    ///     functionalities related to an identical master ECU. Identical ECU contains
    ///     the same functionalities as another ECU (master).
    /// </summary>
    /// <seealso cref="Ixrano.RALSAVIA.Infrastructure.Resource.Protocol.IIdenticalEcu" />
    internal class IdenticalEcu : IIdenticalEcu
    {
        internal IdenticalEcu(IPLC identicalEcu)
        {
            Name = identicalEcu.GetAttribute("Name").ToString();
            MasterCompleteNumber = identicalEcu.GetAttribute("MasterCompleteNumber").ToString();
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the complete number of the master ECU.
        /// </summary>
        public string MasterCompleteNumber { get; }
    }
}
