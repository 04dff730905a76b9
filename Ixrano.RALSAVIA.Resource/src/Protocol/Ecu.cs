using Ixrano.RALSAVIA.Infrastructure.Resource.Protocol;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Protocol
{
    /// <summary>
    ///     Class containing fixed information about the agreement with
    ///     Ixrano about RALSAVIA-functionalities related to an ECU.
    /// </summary>
    /// <seealso cref="Ixrano.RALSAVIA.Infrastructure.Resource.Protocol.IEcu" />
    internal class Ecu : IEcu
    {
        internal Ecu(IPLC ecu)
        {
            Name = ecu.GetAttribute("Name").ToString();
            CompleteNumber = ecu.GetAttribute("CompleteNumber").ToString();

            var server = ecu.Children.Find(p => p.Type == "Server");
            RalsaviaEcuProtocol = server.GetAttribute("BICTECUProtocol").ToString();
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        ///     Gets the ECU part number.
        /// </summary>
        public string CompleteNumber { get; }

        /// <summary>
        /// Gets the RALSAVIA ECU Protocol
        /// </summary>
        public string RalsaviaEcuProtocol { get; internal set; }
    }
}
