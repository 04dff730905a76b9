/*
 * Checks the conversions between the diagnostic service's enums (alias DI) and the program's own,
 * the factory that builds data objects for the service, and how the dispatcher fails when no
 * diagnostic server runs. Conversions are checked by member name in both directions, and unknown
 * values must map to a fixed fallback. The server-less case takes the ServerPort lock, so it never
 * runs while a diagnostic server test holds the port.
 */
using System;
using System.Diagnostics;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Xunit;
using DI = Ixrano.RALSAVIA.DiagnosticInterface;

namespace Ixrano.RALSAVIA.Communication.Tests
{
    public class ConversionTests
    {
        /// <summary>
        /// For each member of TFrom not listed in skip, the converted value must carry the same
        /// name, e.g. DI.IOType.Other must become IOType.Other.
        /// </summary>
        private static void ByName<TFrom, TTo>(Func<TFrom, TTo> convert, params TFrom[] skip) where TFrom : struct, Enum where TTo : struct, Enum
        {
            foreach (TFrom value in Enum.GetValues<TFrom>())
            {
                if (Array.IndexOf(skip, value) < 0)
                    Assert.Equal(value.ToString(), convert(value).ToString());
            }
        }

        [Fact]
        public void Service_enums_convert_by_name()
        {
            ByName<DI.DownloadBicProjectResult, DownloadBicProjectResult>(Utils.ConvertToDownloadBicResult);
            ByName<DI.UploadBicProjectResult, UploadBicProjectResult>(Utils.ConvertToUploadBicResult);
            // DI.ProductType.IM maps to ProductType.None rather than a same-named member, so the
            // by-name check skips it.
            ByName<DI.ProductType, ProductType>(Utils.ConvertToProductType, DI.ProductType.IM);
            ByName<DI.IOType, IOType>(Utils.ConvertToIoType);
            ByName<DI.IxranoState, IxranoState>(Utils.ConvertToIxranoState);
            ByName<DI.DataStatus, DataStatus>(Utils.ConvertToDataStatus);
            ByName<IOType, DI.IOType>(Utils.ConvertToIoType);
            ByName<IxranoState, DI.IxranoState>(Utils.ConvertToIxranoState);
            ByName<DataStatus, DI.DataStatus>(Utils.ConvertToDataStatus);
            // ProgressResult is checked member by member because the success names are spelled
            // differently on the two sides.
            Assert.Equal(ProgressResult.Pending, Utils.ConvertToProgressResult(DI.ProgressResult.Pending));
            Assert.Equal(ProgressResult.Succedded, Utils.ConvertToProgressResult(DI.ProgressResult.Succeded));
            Assert.Equal(ProgressResult.Failed, Utils.ConvertToProgressResult(DI.ProgressResult.Failed));
        }

        [Fact]
        public void Unknown_values_fall_back()
        {
            // Values cast from 99 match no member: progress falls back to Pending, the BIC results
            // to InternalError, IO type to Other, state to Error and data status to NotValidData,
            // in both directions where a reverse conversion exists.
            Assert.Equal(ProgressResult.Pending, Utils.ConvertToProgressResult((DI.ProgressResult)99));
            Assert.Equal(DownloadBicProjectResult.InternalError, Utils.ConvertToDownloadBicResult((DI.DownloadBicProjectResult)99));
            Assert.Equal(UploadBicProjectResult.InternalError, Utils.ConvertToUploadBicResult((DI.UploadBicProjectResult)99));
            Assert.Equal(ProductType.None, Utils.ConvertToProductType(DI.ProductType.IM));
            Assert.Equal(IOType.Other, Utils.ConvertToIoType((DI.IOType)99));
            Assert.Equal(DI.IOType.Other, Utils.ConvertToIoType((IOType)99));
            Assert.Equal(IxranoState.Error, Utils.ConvertToIxranoState((DI.IxranoState)99));
            Assert.Equal(DI.IxranoState.Error, Utils.ConvertToIxranoState((IxranoState)99));
            Assert.Equal(DataStatus.NotValidData, Utils.ConvertToDataStatus((DI.DataStatus)99));
            Assert.Equal(DI.DataStatus.NotValidData, Utils.ConvertToDataStatus((DataStatus)99));
        }

        [Fact]
        public void Factory_builds_io_and_reconfig_data_for_the_service()
        {
            IIxranoStateIOData io = CommunicationFactory.CreateIoData("DI12", "1", IOType.IxranoState, IxranoState.NotActive);
            // CreateIoData fills Status with Ok and leaves Unit null.
            Assert.Equal(("DI12", "1", IOType.IxranoState, IxranoState.NotActive, DataStatus.Ok), (io.Name, io.Value, io.IOType, io.IxranoState, io.Status));
            Assert.Null(io.Unit);

            IReconfigData reconfig = CommunicationFactory.CreateReconfigData("R7", "on");
            Assert.Equal(("R7", "on"), (reconfig.ReconfigId, reconfig.ReconfigValue));
            // A reconfig item built from id and value starts with no ranges.
            Assert.Empty(reconfig.Ranges);
        }
    }

    public class DispatcherWithoutServerTests
    {
        [Fact]
        public void A_call_without_server_fails_with_a_communication_exception() => ServerPort.Exclusive(() =>
        {
            // The watch bounds both failing calls to 30 seconds together, so a missing server must
            // fail fast instead of waiting out long timeouts.
            var watch = Stopwatch.StartNew();
            IDiagnosticCommunicationDispatcher dispatcher = CommunicationFactory.CommunicationManager.DiagnosticCommunicationDispatcher;
            // Repeated reads of the manager's property give the same dispatcher instance.
            Assert.Same(dispatcher, CommunicationFactory.CommunicationManager.DiagnosticCommunicationDispatcher);

            Assert.Throws<Exceptions.CommunicationException>(() => dispatcher.GetProductType(out _));
            var e = Assert.Throws<Exceptions.CommunicationException>(() => dispatcher.DownloadBicConfigFile("P1", out _, out _));
            // The dispatcher wraps the WCF CommunicationException in its own exception type.
            Assert.IsAssignableFrom<System.ServiceModel.CommunicationException>(e.InnerException);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), watch.Elapsed.ToString());
        });
    }
}
