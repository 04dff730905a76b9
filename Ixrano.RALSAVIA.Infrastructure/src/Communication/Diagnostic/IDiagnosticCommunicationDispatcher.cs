/*
 * Contract for exchanging BIC programs, FIDS items, I/O values, statuses, DTCs and configuration
 * files with a vehicle-side server. Every call except GetAvailableReconfigurations returns void
 * and passes results back through out parameters. GetAvailableReconfigurations also returns a
 * bool. Many reads add an IServerErrorInfo out parameter for server-side failures. Progress,
 * communication faults and I/O-activation-forbidden conditions reach callers through the three
 * events rather than through return values.
 */
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using System.Collections.Generic;
using Ixrano.RALSAVIA.DiagnosticInterface;
using System.Diagnostics.CodeAnalysis;

namespace Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic
{
    public interface IDiagnosticCommunicationDispatcher
    {
        event ProgressCallBackEvent ProgressCallBackEvent;
        event CommunicationFaultedEvent CommunicationFaultedEvent;
        /// <summary>
        /// Its name matches StartListeningOnIOActivationForbiddenCondition and
        /// StopListeningOnIOActivationForbiddenCondition declared below.
        /// </summary>
        event IOActivationForbiddenEvent IOActivationForbiddenEvent;

        void GetProductType(out ProductType vehicleType);
        void IsCustomerLogicAllowed(out bool isCustomerLogicAllowed);
        void EnableBci(string bicProgram);
        void GetLicenseSerialNumber(out uint licenseSerialNo);
        void GetBciCompleteNumber(out string completeNumber, out IServerErrorInfo serverErrorInfo);
        void WriteBicProgram(string bicProgram);
        void WriteBicProgramFids(string bicProgram, List<FidsItem> fidsItems, bool replaceFids);
        void WriteBicFids(List<FidsItem> fidsItems);
        /// <summary>
        /// Reports success through a bool flag rather than an IServerErrorInfo, unlike
        /// ReadBicProgram.
        /// </summary>
        void ReadBicProgramFromSops(out string bicProgram, out bool wasReadingSuccessfull);
        void ReadBicProgram(out string bicProgram, out List<FidsItem> bicFidsItems, out IServerErrorInfo serverErrorInfo);
        void ReadLanguageVersion(out string languageVersion, out IServerErrorInfo serverErrorInfo);
        void ReadAvailableIds(out string ids, out IServerErrorInfo serverErrorInfo);
        void ReadAvailableOperators(out bool supportedInEcu, out string operators, out IServerErrorInfo serverErrorInfo);
        void ReadSupportedFeatures(out bool supportedInEcu, out string features, out IServerErrorInfo serverErrorInfo);
        /// <summary>
        /// Status reads return dictionaries keyed by int, with bool values for toggle and digital
        /// statuses and int values for analog ones.
        /// </summary>
        void ReadToggleStatuses(out IDictionary<int, bool> toggleStatuses, out IServerErrorInfo serverErrorInfo);
        void ReadDigitalStatuses(out IDictionary<int, bool> statuses, out IServerErrorInfo serverErrorInfo);
        void ReadAnalogStatuses(out IDictionary<int, int> statuses, out IServerErrorInfo serverErrorInfo);
        void ReadPersistentDigitalStatuses(out IDictionary<int, bool> statuses, out IServerErrorInfo serverErrorInfo);
        void ReadPersistentAnalogStatuses(out IDictionary<int, int> statuses, out IServerErrorInfo serverErrorInfo);
        void ReadDtc(uint dtcId, out RalsaviaDtc dtc, out IServerErrorInfo serverErrorInfo);
        /// <summary>
        /// Takes a RalsaviaDtc, the same type that ReadDtc outputs.
        /// </summary>
        void ReadFreezeFrame(RalsaviaDtc dtc, out RalsaviaFreezeFrame frame, out IServerErrorInfo serverErrorInfo);
        void ReadIo(string ioName, out IIOData io);
        void BeginReadIo(string ioName, out bool success);
        void EndReadIo(string ioName = null);
        void PollIo(string ioName, out IIOData ioData);
        void UpdateIo(IIOData ioData, out bool success);
        void ResetIo(string ioName);
        void ReadSopsValue(string name, out string value);
        void HasConnectionToVehicle(out bool hasConnectionToVehicle);
        void IsEolProgrammed(out bool isEolProgrammed);
        void IsDemoVehicle(out bool isDemoVehicle);
        void GetProductIdentifier(out string productIdentifier);
        void IsServerConsistent(out bool isConsistent, out IServerErrorInfo serverErrorInfo);
        void PerformSparePartAdaption();
        void PerformReconfigurations(List<IReconfigData>  reconfigs);
        bool GetAvailableReconfigurations(out List<IReconfigData> availableReconfigurations);
        void ReadStatusOfBicSchemas(out string bicSchemaStatus, out IServerErrorInfo serverErrorInfo);
        void StartListeningOnIOActivationForbiddenCondition();
        void StopListeningOnIOActivationForbiddenCondition();

        /// <summary>
        /// Download and upload report their outcome through result enums instead of
        /// IServerErrorInfo; the download fills a byte array.
        /// </summary>
        void DownloadBicConfigFile(string bicProgramId, out byte[] bicBuffer, out DownloadBicProjectResult downloadResult);
        void UploadConfigFileToIxrano(string bicProgramId, byte[] bicConfigFile, out UploadBicProjectResult uploadResult);
    }
}
