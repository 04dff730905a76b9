/*
 * Reads identification data and the BIC program from the connected product through a diagnostic
 * dispatcher, and downloads a project configuration file for a BIC program. Failures are reported
 * as return values (false or CommunicationError) with cleared out parameters rather than as
 * exceptions. The only exceptions are unlisted ones from the dispatcher in the download and
 * program reads. The dispatcher is the single path to the product; the optional internet check
 * only gates the download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia;
using Obvavia.Errors.Exceptions;
using Ralsavia.Model;
using Ixrano.RALSAVIA.Application.FaultSearch;
using Ixrano.RALSAVIA.Communication.Exceptions;
using Ixrano.RALSAVIA.DiagnosticInterface;
using ProductType = Ixrano.RALSAVIA.Infrastructure.ProductType;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Resource.DTC;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.LogFramework;
using DownloadBicProjectResult = Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic.DownloadBicProjectResult;

namespace Ixrano.RALSAVIA.Application.ExternalInformationReader
{
    public class ExternalInformationReader
    {
        public ExternalInformationReader(IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher, ICheckInternet checkInternet)
        {
            DiagnosticCommunicationDispatcher = diagnosticCommunicationDispatcher;
            CheckInternet = checkInternet;
        }

        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; private set; }

        /// <summary>
        /// May be null; then the connectivity check is skipped and the download is attempted
        /// directly.
        /// </summary>
        public ICheckInternet CheckInternet { get; set; }

        /// <summary>
        /// Returns CommunicationError with a null buffer when there is no connection or the
        /// dispatcher throws CommunicationException. Otherwise it passes through the dispatcher's
        /// own result and buffer. Other exception types propagate to the caller.
        /// </summary>
        public DownloadBicProjectResult ReadProjectFileFromIxrano(IBicProgram bicProgram, out byte[] bicFileBuffer)
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Checking if chassi specific project file exists on Ixrano");

            if (CheckInternet != null && !CheckInternet.HasInternetConnection)
            {
                bicFileBuffer = null;
                return DownloadBicProjectResult.CommunicationError;
            }

            try
            {
                DownloadBicProjectResult bicProjectResult;

                // The program identifier, converted to text, is what selects the file to download.
                DiagnosticCommunicationDispatcher.DownloadBicConfigFile(bicProgram.ProgramIdentifier.ToString(), out bicFileBuffer, out bicProjectResult);
                return bicProjectResult;
            }
            catch (CommunicationException)
            {
                bicFileBuffer = null;
                return DownloadBicProjectResult.CommunicationError;
            }
        }

        /// <summary>
        /// Runs every read even after one fails and only reports false at the end. The out value is
        /// built only on success, so callers must treat it as null whenever false is returned.
        /// </summary>
        public bool ReadInformationFromProduct(out InformationFromProduct informationFromProduct)
        {
            informationFromProduct = null;
            string summaryRow = null;
            string idRow = null;
            string options = null;
            string masterSoftwareVersion = null;
            ProductType productType = ProductType.None;
            string serialNumber = null;
            IServerErrorInfo serverErrorInfo;
            bool checkTheReadResult = false;

            bool result;

            try
            {
                // This call and GetProductType give no error info, so only an exception from them
                // makes the read fail.
                DiagnosticCommunicationDispatcher.GetProductIdentifier(out serialNumber);

                DiagnosticCommunicationDispatcher.GetBciCompleteNumber(out summaryRow, out serverErrorInfo);
                // serverErrorInfo is overwritten by each call, so it is checked straight after
                // each one; negative codes mean failure, zero or positive are accepted.
                if (serverErrorInfo.ErrorCode < 0)
                {
                    checkTheReadResult = true;
                }

                DiagnosticCommunicationDispatcher.ReadAvailableIds(out idRow, out serverErrorInfo);
                if (serverErrorInfo.ErrorCode < 0)
                {
                    checkTheReadResult = true;
                }

                bool supportedFeaturesPresent;
                DiagnosticCommunicationDispatcher.ReadSupportedFeatures(out supportedFeaturesPresent, out options, out serverErrorInfo);
                // When the product has no supported features, options become null and the error
                // code is ignored, so that case alone does not fail the read.
                if (!supportedFeaturesPresent)
                {
                    options = null;
                }
                else if (serverErrorInfo.ErrorCode < 0)
                {
                    checkTheReadResult = true;
                }

                DiagnosticCommunicationDispatcher.ReadLanguageVersion(out masterSoftwareVersion, out serverErrorInfo);
                if (serverErrorInfo.ErrorCode < 0)
                {
                    checkTheReadResult = true;
                }

                DiagnosticCommunicationDispatcher.GetProductType(out productType);
                result = true;
                // Example: if only ReadLanguageVersion reports -1, all later reads still run, the
                // result becomes false and no InformationFromProduct is built.
                if (checkTheReadResult)
                {
                    result = false;
                }
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Could not read information from the ECU. {Utils.GetCompleteExceptionInfo(e)}");
                result = false;
            }

            if (result)
            {
                informationFromProduct = new InformationFromProduct(summaryRow, idRow, options, masterSoftwareVersion, productType, serialNumber);
            }
            else
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Failed to read information from the Product.");
            }

            return result;
        }

        /// <summary>
        /// The program stays null on every false return. fidsItems starts as an empty list and is
        /// replaced only after a successful parse. Exceptions from the dispatcher call are not
        /// caught here.
        /// </summary>
        public bool ReadBicProgram(out IBicProgram program, out List<FidsItem> fidsItems)
        {
            program = null;
            fidsItems = new List<FidsItem>();

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Reading BIC program from vehicle");


            // The error info is discarded; a null program string is the only failure signal
            // checked.
            DiagnosticCommunicationDispatcher.ReadBicProgram(out string programString, out List<FidsItem> fidsList, out _);

            if (programString == null)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Failed to read BIC program from vehicle");
                return false;
            }

            try
            {
                var bicProgramFactory = new BicProgramFactory();
                program = bicProgramFactory.CreateInstance(programString);
                fidsItems = fidsList;
            }
            catch (UnknownBicProgramHeaderException)
            {
                // Both parse failures end quietly with false, without logging.
                return false;
            }
            catch (DecompilationException)
            {
                return false;
            }

            return true;
        }
    }
}
