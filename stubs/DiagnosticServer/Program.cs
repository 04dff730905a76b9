// Stand-in for the diagnostic server, the host that talks to the vehicle's control units (not on these machines).
// It hosts IRalsavia (callbacks IProgressCallback) at net.tcp://localhost/RALSAVIA/RalsaviaCommunicationChannel
// for 005's WCF client, and stands for one vehicle with one control unit, described by settings (see Settings.cs).
// Run by Mono: mono DiagnosticServer.exe [settings-file] [Key=Value ...]. It runs until stopped.
using System;
using System.ServiceModel;
using System.Threading;
using Ixrano.RALSAVIA.DiagnosticInterface;

namespace Stubs.DiagnosticServer
{
    public static class Program
    {
        public const string Address = "net.tcp://localhost/RALSAVIA/RalsaviaCommunicationChannel";

        public static void Main(string[] args)
        {
            var host = new ServiceHost(new RalsaviaService(Settings.FromArguments(args)));
            // Same limits as the client's binding; no Windows authentication (no domain here).
            host.AddServiceEndpoint(typeof(IRalsavia), new NetTcpBinding(SecurityMode.None)
            {
                SendTimeout = TimeSpan.MaxValue,
                ReceiveTimeout = TimeSpan.MaxValue,
                MaxBufferSize = 100000000,
                MaxReceivedMessageSize = 100000000
            }, Address);
            host.Open();
            Console.WriteLine("Diagnostic server stand-in listening at " + Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
