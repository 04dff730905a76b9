using System.Linq;
using System.Net.NetworkInformation;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ApplicationFramework.AccessInternet
{
    public static class Factory
    {
        public static ICheckInternet GetCheckInternet()
        {
            return new CheckInternet();
        }
    }

    /// <summary>
    /// Reports an internet connection while a network interface other than loopback is up and has a
    /// default gateway to route through.
    /// </summary>
    internal class CheckInternet : ICheckInternet
    {
        public bool HasInternetConnection =>
            NetworkInterface.GetIsNetworkAvailable() &&
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up &&
                                                                n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                                                                n.GetIPProperties().GatewayAddresses.Any());
    }
}
