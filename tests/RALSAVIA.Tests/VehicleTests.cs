using Ixrano.RALSAVIA.Application.ExternalInformationReader;
using Ixrano.RALSAVIA.Communication;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.Taldanex.Infrastructure;
using Xunit;
using DownloadBicProjectResult = Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic.DownloadBicProjectResult;

namespace RALSAVIA.Tests
{
    // Reading from the vehicle (-e, -cw, -u, online start) goes through 005's dispatcher to the
    // diagnostic server; with no server the reader reports the failure its callers act on.
    public class VehicleTests
    {
        private sealed class NoInternet : ICheckInternet
        {
            public bool HasInternetConnection => false;
        }

        [Fact]
        public void ReadingFromTheProductWithNoServerFails()
        {
            // Taken in turn with the tests that start the diagnostic server's stand-in on the fixed port.
            using var port = new System.Threading.Mutex(false, @"Global\RALSAVIA.DiagnosticServerPort");
            port.WaitOne();
            try
            {
                var reader = new ExternalInformationReader(CommunicationFactory.CommunicationManager.DiagnosticCommunicationDispatcher, new NoInternet());

                Assert.False(reader.ReadInformationFromProduct(out InformationFromProduct information));
                Assert.Null(information);
                Assert.Equal(DownloadBicProjectResult.CommunicationError, reader.ReadProjectFileFromIxrano(null, out byte[] buffer));
                Assert.Null(buffer);
            }
            finally
            {
                port.ReleaseMutex();
            }
        }
    }
}
