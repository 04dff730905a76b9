using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Ixrano.RALSAVIA.DiagnosticInterface
{
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(IProgressCallback))]
    public interface IRalsavia
    {
        /// <summary>
        /// get bus type from ecu
        /// </summary>
        [OperationContract]
        ProductType GetProductType();

        [OperationContract]
        bool IsCustomerLogicAllowed();

        /// <summary>
        /// enable BCI access to I/O statuses in ECU. After enabling BCI, no BIC module is executed until restarting engine.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void EnableBci(string bicProgram);

        /// <summary>
        /// Read license serial nr form ECU
        /// </summary>
        /// <param name="licenseSerialNo">License serial number</param>
        [OperationContract]
        void GetLicenseSerialNo(out uint licenseSerialNo);

        /// <summary>
        /// Read BIC complete number.
        /// This number contains 0-9, A-Z and -
        /// </summary>
        [OperationContract]
        ServerErrorInfo GetBciCompleteNumber(out string completeNumber);

        /// <summary>
        /// Read consistency status of BIC schemas
        /// OK: No issues
        /// ERROR: Checksum error
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadStatusOfBicSchemas(out string bicSchemaStatus);

        /// <summary>
        /// initialize BIC programming
        /// retrieve list of available FIDS and immediately start downloading FIDS
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void WriteBicProgram(string bicProgram);

        /// <summary>
        /// Write fids along with new schema, where only minimal change is replacing the fid's for different ECU's
        /// </summary>
        /// <param name="bicProgram">BIC roject</param>
        /// <param name="fidsItems">FIDS connected to the project</param>
        [OperationContract(IsOneWay = true)]
        void WriteBicProgramFids(string bicProgram, List<FidsItem> fidsItems, bool replaceFids);

        /// <summary>
        /// Uploads only FIDS
        /// </summary>
        /// <param name="fidsItems">FIDS connected to the project</param>
        [OperationContract(IsOneWay = true)]
        void WriteBicFids(List<FidsItem> fidsItems);

        /// <summary>
        /// Upload the BIC (SCX) including FIDS
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadBicProgram(out string bicProgram, out List<FidsItem> bicFidsItems);

        /// <summary>
        /// Upload BIC program from SOPS BIC information area
        /// </summary>
        [OperationContract]
        bool ReadBicProgramFromSops(out string bicProgram);

        /// <summary>
        /// get language version for each ECU (4 bytes)
        /// the BIC version is stored in the last ECU
        /// the returned format is "version.version.version.version.",
        /// e.g "1.1.1.4"
        /// (as written if the value is not defined by ECU source code)
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadLanguageVersion(out string languageVersion);

        /// <summary>
        /// Get a list of id:s for supported dtcs and operators formatted as decimal with comma separated format
        /// Returns ids_dtcs on success, message in otherwise.
        /// Several messages may be returned are separated with comma
        /// E.g. "15, 38, 92, 125"  contains all id's with dtc and/or operator
        /// "1|16, 2|16, 90|0" has dtc ECU indexes 1 and 2 (operator 1 and 2 does not exist),
        /// has operator 90 but there are no corresponding dtc, 
        /// for persistent there could have been an entry "3|1"
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadAvailableIds(out string ids);

        /// <summary>
        /// get digital operator statuses from ECU
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadDigitalOperatorStatuses(out DigitalStatuses digitalStatuses);

        /// <summary>
        /// Get analog operator statuses from ECU
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadAnalogOperatorStatuses(out AnalogStatuses analogStatuses);

        /// <summary>
        /// Get persistent digital operator statuses from ECU
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadDigitalPersistentOperatorStatuses(out DigitalStatuses digitalStatuses);

        /// <summary>
        /// Get persistent analog operator statuses from ECU
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadAnalogPersistentOperatorStatuses(out AnalogStatuses analogStatuses);

        /// <summary>
        /// Get toggle operator statuses from ECU (a list of id:s and true/false statuses)
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadToggleStatuses(out ToggleStatuses toggleStatuses);

        /// <summary>
        /// Same free format status as "ReadAvailableIds" but only for operators and also contains pair with information if ECU supports or not.
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadAvailableOperators(out bool supportedInEcu, out string operators);

        /// <summary>
        /// Read available BIC features int the ECU
        /// Uses the same format as "ReadAvailableIds" 
        /// E.g. "TDACTION"
        /// </summary>
        /// <param name="supportedInEcu">True if this method is supported on the ECU</param>
        /// <param name="availableFeatures">Same format then "ReadAvailableIds" but only containing TDACTION</param>
        /// <returns>Information about outcome of read operation</returns>
        [OperationContract]
        ServerErrorInfo ReadSupportedFeatures(out bool supportedInEcu, out string availableFeatures);

        /// <summary>
        /// read dtc from ecu
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadDtc(uint dtcId, out RalsaviaDtc dtc);

        /// <summary>
        /// read dtc freeze frame from ecu
        /// use the same number of bytes for the freeze frame data as bcs, 16 bytes.
        /// </summary>
        [OperationContract]
        ServerErrorInfo ReadFreezeFrame(RalsaviaDtc dtc, out RalsaviaFreezeFrame frame);

        /// <summary>
        /// Read I/O status from an ECU
        /// </summary>
        [OperationContract]
        void ReadIO(string ioName, out IOData io);

        /// <summary>
        /// enables background protocol execution for correspondent I/O and blocks any other I/O commands.
        /// </summary>
        [OperationContract]
        bool BeginReadIO(string ioName);

        /// <summary>
        /// Disables background protocol execution for correspondent I/O and blocks any other I/O commands.
        /// </summary>
        [OperationContract]
        void EndReadIO(string ioName = null);

        /// <summary>
        /// Reads I/O status from an ECU and returns response. Do not use BeginReadIO and EndReadIO for that I/O.
        /// </summary>
        [OperationContract]
        IOData PollIo(string ioName);

        /// <summary>
        /// Force an I/O to a certain state in an ECU
        /// </summary>
        /// <param name="ioData">IO to update</param>
        /// <returns>Result from setting IO state</returns>
        [OperationContract]
        bool UpdateIo(IOData ioData);

        /// <summary>
        /// Reset a previously forced I/O so that it may resume normal operation
        /// </summary>
        /// <param name="ioName">IO to reset</param>
        [OperationContract]
        void ResetIO(string ioName);

        /// <summary>
        /// returns null if value does not exists
        /// </summary>
        [OperationContract]
        string ReadSopsValue(string name);

        /// <summary>
        /// Check if there is a connection to vehicle.
        /// </summary>
        /// <returns>True if RALSAVIA have connection to vehicle.</returns>
        [OperationContract]
        bool HasConnectionToVehicle();

        /// <summary>
        /// Checks if the connected vehicle is a demo-vehicle.
        /// </summary>
        /// <returns>True if connected vehicle is demo-vehicle, set an error otherwise.</returns>
        [OperationContract]
        bool IsDemoVehicle();

        /// <summary>
        /// Checks if EolProgramming is done
        /// </summary>
        /// <returns>True if EolProgramming is done, false otherwise</returns>
        [OperationContract]
        bool IsEolProgrammed();

        /// <summary>
        /// Identify BIC product identifier in the EOL file in VCADS
        /// </summary>
        /// <returns>BIC product identifier</returns>
        [OperationContract]
        string GetProductIdentifier();

        /// <summary>
        /// Check if the server and the vehicle are consistent.
        /// ServerErrorInfo is valid even if no vehicle is connected.
        /// </summary>
        /// <returns>A tuple where the first item contains ServerErrorInfo and the second item is null if the check could not be performed (e.g. no single one EOL project detected etc.),
        /// true if the vehicle is consistent with the server and false otherwise</returns>
        [OperationContract]
        Tuple<ServerErrorInfo, bool> IsServerConsistent();

        /// <summary>
        /// Perform spare parts adaptation
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PerformSparePartAdaption();

        /// <summary>
        /// Perform reconfigurations
        /// </summary>
        /// <param name="reconfigs">Reconfigurations to be applied</param>
        [OperationContract(IsOneWay = true)]
        void PerformReconfigurations(List<ReconfigData> reconfigs);

        /// <summary>
        /// Get available reconfigurations with value and/or range
        /// </summary>
        /// <param name="availableReconfigurations">Information if a reconfiguration is available or not</param>
        /// <returns>Status of reading available reconfigurations</returns>
        [OperationContract]
        bool GetAvailableReconfigurations(out List<ReconfigData> availableReconfigurations);

        /// <summary>
        /// Send the BIC config file to Ixrano server.
        /// </summary>
        /// <param name="bicProgramId">BIC program ID.</param>
        /// <param name="bicConfigFile">BIC config file in a byte array.</param>
        /// <returns>Result from sending the BIC config file to server/</returns>
        [OperationContract]
        UploadBicProjectResult UploadConfigFileToIxrano(string bicProgramId, byte[] bicConfigFile);

        /// <summary>
        /// Download the BIC config file from Ixrano server.
        /// </summary>
        /// <param name="bicProgramId">BIC program ID</param>
        /// <param name="bicBuffer">BIC config file in a byte array.</param>
        /// <returns>Result from downloading BIC config file</returns>
        [OperationContract]
        DownloadBicProjectResult DownloadBicConfigFile(string bicProgramId, out byte[] bicBuffer);

        /// <summary>
        /// Activate listening to IO activation forbidden changed event
        /// </summary>
        [OperationContract]
        void StartListeningOnIOActivationForbiddenCondition();

        /// <summary>
        /// Deactivate listening to IO activation forbidden changed event
        /// </summary>
        [OperationContract]
        void StopListeningOnIOActivationForbiddenCondition(); 
    }

    public interface IProgressCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnProgressCallback(Progress progress);

        [OperationContract(IsOneWay = true)]
        void OnIOActivationForbiddenConditionChanged(bool conditionValue);
    }

    [DataContract]
    public class Progress
    {
        [DataMember]
        public ServerErrorInfo ServerErrorInfo { get; set; }
        //The overall progress status between 0 (nothing started) and 100 (all done)
        //This can e.g. be used to display a progress bar in the progress dialog. 
        //This item is not used for download BIC.
        [DataMember]
        public int OverAllProgress { get; set; }
        [DataMember]
        public ProgressResult Result { get; set; }
    }

    //RESULT values
    //PENDING: Only valid for overallprogress, ie not all threads are complete. So not the value of the thread ProgressItem value
    //SUCCEDED: Even if some threads was succeeded and some was failed, as long as we are done execute 
    //FAILED: Relevant for complete BIC programming, download or upload consistency failed on one list of fids(Full consistency failed). 
    //The other list of fids may succeded however (we could partially success). then this fid will run again
    [DataContract]
    public enum ProgressResult
    {
        [EnumMember]
        Pending,
        [EnumMember]
        Succeded,
        [EnumMember]
        Failed
    }

    /// <summary>
    /// Struct for containing message and error code.
    /// </summary>
    [DataContract]
    public class ServerErrorInfo
    {
        public ServerErrorInfo(long errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
        ///<summary>
        ///  Error code 0 indicates success
        ///</summary>
        [DataMember]
        public long ErrorCode { get; set; }

        ///<summary>
        ///  Error string from server.
        ///</summary>
        [DataMember]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Contains dtc information that is sent from the ECU via a dtc uploading.
    /// The dtc info contains dtc code, priority, dtc counters, flags and mil-lamp status.
    /// </summary>
    [DataContract]
    public class RalsaviaDtc
    {
        /// <summary>
        /// ID of the DTC
        /// </summary>
        [DataMember]
        public uint UniqueId { get; set; }

        /// <summary>
        /// Value of DTC status
        /// </summary>
        [DataMember]
        public uint Status { get; set; }

        /// <summary>
        /// The timestamp at the time when the DTC was read from the ECU
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// Freeze frame uploaded from server to client.
    /// current limitations: id nr is only 16 bits
    /// </summary>
    [DataContract]
    public class RalsaviaFreezeFrame
    {
        /// <summary>
        /// The dtc that this freeze frame originated from.
        /// </summary>
        [DataMember]
        public RalsaviaDtc Dtc { get; set; }

        /// <summary>
        /// BIC DEGRADATION NET INDEX
        /// </summary>
        [DataMember]
        public int DegradationNetIndex { get; set; }

        [DataMember]
        public string ProgramID { get; set; }

        /// <summary>
        /// Freeze frame data in binary format
        /// </summary>
        [DataMember]
        public byte[] ProgramSnapshot { get; set; }
    }

    /// <summary>
    /// Data for naming a generic IO and its data.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IxranoStateIOData))]
    public class IOData
    {
        public IOData(string name, string value, string unit, IOType ioType, DataStatus status)
        {
            Name = name;
            Value = value;
            IOType = ioType;
            Unit = unit;
            Status = status;
        }

        [DataMember]
        public string Name { get; private set; }

        /// <summary>
        /// The current value of the I/O in the Ixrano specific "IxranoState" data type format.
        /// </summary>
        [DataMember]
        public string Value { get; private set; }

        /// <summary>
        /// Description of the I/O
        /// </summary>
        [DataMember]
        public IOType IOType { get; private set; }

        /// <summary>
        /// Human-readable representation of the unit, if any unit exists.
        /// </summary>
        [DataMember]
        public string Unit { get; private set; }

        /// <summary>
        /// Additional data fields that may be of common use for communication with an ECU.
        /// The data fields may include things like DataStatus success codes, persistency of value information etc.
        /// </summary>
        [DataMember]
        public DataStatus Status { get; private set; }
    }

    /// <summary>
    /// Data for Ixrano-specific states. We do not wish to abstract away our data types.
    /// </summary>
    [DataContract]
    public enum IOType
    {
        [EnumMember]
        IxranoState,
        [EnumMember]
        Other
    }

    /// <summary>
    /// Data for describing the I/O in the Ixrano state type, with additional data fields.
    /// </summary>
    [DataContract]
    public class IxranoStateIOData : IOData
    {
        public IxranoStateIOData(string name, string value, IOType ioType, IxranoState ixranoState, DataStatus status) : base(name, value, null, ioType, status)
        {
            IxranoState = ixranoState;
        }

        /// <summary>
        /// The value of the I/O in the Ixrano-specific state type.
        /// </summary>
        [DataMember]
        public IxranoState IxranoState { get; private set; }
    }

    /// <summary>
    /// Custom enum interpretation for a specific Ixrano data type.
    /// </summary>
    [DataContract]
    public enum IxranoState
    {
        [EnumMember]
        Active1,
        [EnumMember]
        Active2,
        [EnumMember]
        NotActive,
        [EnumMember]
        NotAvailable,
        [EnumMember]
        Error
    }

    /// <summary>
    /// Additional data fields that may be of common use for communication with an ECU.
    /// The data fields may include things like DataStatus success codes, persistency of value information etc.
    /// Data status for inputs and inpulses.
    /// </summary>
    [DataContract]
    public enum DataStatus
    {
        [EnumMember]
        Ok = 0x00000000,
        [EnumMember]
        ErrorData = 0x00000010, // BicSobErrorData
        [EnumMember]
        NotValidData = 0x00000011, // BicSobDataNotValid
        [EnumMember]
        Replaced = 0x00000100,
        [EnumMember]
        InvalidArg = unchecked((int)0x80070057), //BIC_E_INVALIDARG 0x80070057 (-2147024809)
        [EnumMember]
        UnableToReadStatus = unchecked((int)0x80070058) //BIC_E_UNABLETOREADSTATUS 0x80070058 (-2147024808)
    }

    /// <summary>
    /// Representation of fids from SCX file.
    /// </summary>
    [DataContract]
    public class FidsItem
    {
        [DataMember]
        public string Fid { get; set; }

        /// <summary>
        /// This is used when replacing fids
        /// </summary>
        [DataMember]
        public string LowerFid { get; set; }

        /// <summary>
        /// PFI title for fid
        /// </summary>
        [DataMember]
        public string ImageRef { get; set; }

        /// <summary>
        /// ECU interface id for the fid
        /// </summary>
        [DataMember]
        public string FunctionInterfaceId { get; set; }
    }

    /// <summary>
    /// List of ids with its current statuses.
    /// </summary>
    [CollectionDataContract(Name = "ToggleStatuses", ItemName = "ToggleStatus", KeyName = "Id", ValueName = "State")]
    public class ToggleStatuses : Dictionary<int, bool>
    {
        public ToggleStatuses() { }
    }

    /// <summary>
    /// List of digital ids with its current statuses.
    /// </summary>
    [CollectionDataContract(Name = "DigitalStatuses", ItemName = "DigitalStatus", KeyName = "Id", ValueName = "State")]
    public class DigitalStatuses : Dictionary<int, bool>
    {
        public DigitalStatuses() { }
    }

    /// <summary>
    /// List of analog ids with its current statuses.
    /// </summary>
    [CollectionDataContract(Name = "AnalogStatuses", ItemName = "AnalogStatus", KeyName = "Id", ValueName = "State")]
    public class AnalogStatuses : Dictionary<int, int>
    {
        public AnalogStatuses() { }
    }

    /// <summary>
    /// Result from uploading BIC config file to Ixrano server.
    /// </summary>
    [DataContract]
    public enum UploadBicProjectResult
    {
        [EnumMember]
        Success,
        [EnumMember]
        ServerSideError,
        [EnumMember]
        CommunicationError,
        [EnumMember]
        InternalError
    }

    /// <summary>
    /// Result of downloading BIC config file from the Ixrano Server.
    /// </summary>
    [DataContract]
    public enum DownloadBicProjectResult
    {
        [EnumMember]
        Success,
        [EnumMember]
        ServerSideError,
        [EnumMember]
        NoBicProjectFound,
        [EnumMember]
        CommunicationError,
        [EnumMember]
        InternalError
    }

    /// <summary>
    /// Data for describing the ReconfigId and ReconfigValue.
    /// </summary>
    [DataContract]
    public class ReconfigData
    {
        public ReconfigData(string reconfigId, string reconfigValue)
        {
            ReconfigId = reconfigId;
            ReconfigValue = reconfigValue;
            Ranges = new List<string>();
        }
        public ReconfigData(string reconfigId, string reconfigValue, List<string> ranges)
        {
            ReconfigId = reconfigId;
            ReconfigValue = reconfigValue;
            Ranges = ranges;
        }

        [DataMember]
        public string ReconfigId { get; private set; }

        [DataMember]
        public string ReconfigValue { get; private set; }

        [DataMember]
        public List<string> Ranges { get; private set; }
    }

    /// <summary>
    /// Product type
    /// </summary>
    [DataContract]
    public enum ProductType
    {
        [EnumMember]
        Truck,
        [EnumMember]
        Bus,
        [EnumMember]
        IM,
        [EnumMember]
        None
    }
}
