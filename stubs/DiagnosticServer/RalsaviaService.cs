// Part of the diagnostic server stand-in (see Program.cs): IRalsavia over the state of one control unit. It keeps
// what is written to it (program, FIDs, project files, reconfigurations, spare part adaption, forced IOs) and
// answers in the forms that the application's code reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Ixrano.RALSAVIA.DiagnosticInterface;

namespace Stubs.DiagnosticServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RalsaviaService : IRalsavia
    {
        private const int StepTime = 500;
        private readonly object _lock = new object();
        private readonly Settings _settings;
        private readonly Dictionary<string, byte[]> _projects = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> _forcedIos = new Dictionary<string, string>();
        private readonly HashSet<string> _readIos = new HashSet<string>();
        private readonly Dictionary<string, ReconfigData> _reconfigs;
        private string _program;
        private List<FidsItem> _fids = new List<FidsItem>();
        private bool _consistent;
        private IProgressCallback _ioActivationListener;

        public RalsaviaService(Settings settings)
        {
            _settings = settings;
            _consistent = settings.Flag("Consistent");
            _reconfigs = settings.WithPrefix("Reconfig.").ToDictionary(p => p.Key, p => new ReconfigData(p.Key, p.Value.Split(';')[0],
                p.Value.Split(';').Skip(1).SelectMany(r => r.Split(',')).Where(r => r != string.Empty).ToList()));
        }

        private static ServerErrorInfo Ok => new ServerErrorInfo(0, string.Empty);

        public ProductType GetProductType() => (ProductType)Enum.Parse(typeof(ProductType), _settings["ProductType"]);

        public bool IsCustomerLogicAllowed() => _settings.Flag("CustomerLogicAllowed");

        public void EnableBci(string bicProgram) => Console.WriteLine("BCI enabled");

        public void GetLicenseSerialNo(out uint licenseSerialNo) => licenseSerialNo = uint.Parse(_settings["LicenseSerialNo"]);

        public ServerErrorInfo GetBciCompleteNumber(out string completeNumber)
        {
            completeNumber = _settings["CompleteNumber"];
            return Ok;
        }

        public ServerErrorInfo ReadStatusOfBicSchemas(out string bicSchemaStatus)
        {
            bicSchemaStatus = _settings["SchemaStatuses"];
            return Ok;
        }

        public void WriteBicProgram(string bicProgram) => WriteBicProgramFids(bicProgram, new List<FidsItem>(), false);

        public void WriteBicProgramFids(string bicProgram, List<FidsItem> fidsItems, bool replaceFids)
        {
            RunWithProgress(() =>
            {
                if (string.IsNullOrEmpty(bicProgram))
                    return new ServerErrorInfo(-1, "No BIC program to write");
                _program = bicProgram;
                _fids = fidsItems ?? new List<FidsItem>();
                return Ok;
            });
        }

        public void WriteBicFids(List<FidsItem> fidsItems) => RunWithProgress(() =>
        {
            _fids = fidsItems ?? new List<FidsItem>();
            return Ok;
        });

        public ServerErrorInfo ReadBicProgram(out string bicProgram, out List<FidsItem> bicFidsItems)
        {
            lock (_lock)
            {
                bicProgram = _program;
                bicFidsItems = _fids;
            }
            return bicProgram == null ? new ServerErrorInfo(-1, "No BIC program in the ECU") : Ok;
        }

        public bool ReadBicProgramFromSops(out string bicProgram)
        {
            bicProgram = _program;
            return bicProgram != null;
        }

        public ServerErrorInfo ReadLanguageVersion(out string languageVersion)
        {
            languageVersion = _settings["LanguageVersion"];
            return Ok;
        }

        public ServerErrorInfo ReadAvailableIds(out string ids)
        {
            ids = _settings["AvailableIds"];
            return Ok;
        }

        public ServerErrorInfo ReadDigitalOperatorStatuses(out DigitalStatuses digitalStatuses)
        {
            digitalStatuses = Fill(new DigitalStatuses(), "DigitalStates", v => v != 0);
            return Ok;
        }

        public ServerErrorInfo ReadAnalogOperatorStatuses(out AnalogStatuses analogStatuses)
        {
            analogStatuses = Fill(new AnalogStatuses(), "AnalogStates", v => v);
            return Ok;
        }

        public ServerErrorInfo ReadDigitalPersistentOperatorStatuses(out DigitalStatuses digitalStatuses)
        {
            digitalStatuses = Fill(new DigitalStatuses(), "PersistentDigitalStates", v => v != 0);
            return Ok;
        }

        public ServerErrorInfo ReadAnalogPersistentOperatorStatuses(out AnalogStatuses analogStatuses)
        {
            analogStatuses = Fill(new AnalogStatuses(), "PersistentAnalogStates", v => v);
            return Ok;
        }

        public ServerErrorInfo ReadToggleStatuses(out ToggleStatuses toggleStatuses)
        {
            toggleStatuses = Fill(new ToggleStatuses(), "ToggleStates", v => v != 0);
            return Ok;
        }

        private T Fill<T, TValue>(T statuses, string key, Func<int, TValue> convert) where T : Dictionary<int, TValue>
        {
            foreach (var state in Settings.States(_settings[key]))
                statuses[state.Key] = convert(state.Value);
            return statuses;
        }

        public ServerErrorInfo ReadAvailableOperators(out bool supportedInEcu, out string operators)
        {
            operators = _settings["Operators"];
            supportedInEcu = operators != string.Empty;
            return Ok;
        }

        public ServerErrorInfo ReadSupportedFeatures(out bool supportedInEcu, out string availableFeatures)
        {
            availableFeatures = _settings["Features"];
            supportedInEcu = true;
            return Ok;
        }

        public ServerErrorInfo ReadDtc(uint dtcId, out RalsaviaDtc dtc)
        {
            dtc = FreezeFrameSetting(dtcId) == null ? null : new RalsaviaDtc { UniqueId = dtcId, Status = 1, TimeStamp = DateTime.Now };
            return Ok;
        }

        public ServerErrorInfo ReadFreezeFrame(RalsaviaDtc dtc, out RalsaviaFreezeFrame frame)
        {
            frame = null;
            string[] setting = FreezeFrameSetting(dtc.UniqueId)?.Split(';');
            if (setting == null)
                return new ServerErrorInfo(-1, "No freeze frame for DTC " + dtc.UniqueId.ToString("X"));

            var digital = Settings.States(setting.ElementAtOrDefault(1));
            var analogue = Settings.States(setting.ElementAtOrDefault(2));
            // Obvavia.Snapshot version 0: version, number of inputs, of digital and of analogue states, then
            // each digital state as id and value bytes, each analogue state as id byte and 32-bit little-endian value.
            var snapshot = new List<byte> { 0, 0, (byte)digital.Count, (byte)analogue.Count };
            snapshot.AddRange(digital.SelectMany(s => new[] { (byte)s.Key, (byte)s.Value }));
            snapshot.AddRange(analogue.SelectMany(s => new[] { (byte)s.Key }.Concat(BitConverter.GetBytes(s.Value))));
            frame = new RalsaviaFreezeFrame
            {
                Dtc = dtc,
                DegradationNetIndex = int.Parse(setting[0]),
                ProgramID = ProgramChecksum(),
                ProgramSnapshot = snapshot.ToArray()
            };
            return Ok;
        }

        private string FreezeFrameSetting(uint dtcId) => _settings["Dtc." + dtcId.ToString("X")];

        /// <summary>The checksum in the header of the program last written (bytes 1 to 4, big-endian), as 002 reads it.</summary>
        private string ProgramChecksum()
        {
            string hex = _program?.StartsWith("0x", StringComparison.OrdinalIgnoreCase) == true ? _program.Substring(2) : _program;
            return hex == null || hex.Length < 10 ? string.Empty : Convert.ToUInt32(hex.Substring(2, 8), 16).ToString();
        }

        public void ReadIO(string ioName, out IOData io) => io = PollIo(ioName);

        public bool BeginReadIO(string ioName)
        {
            lock (_lock)
                _readIos.Add(ioName);
            return true;
        }

        public void EndReadIO(string ioName = null)
        {
            lock (_lock)
            {
                if (ioName == null)
                    _readIos.Clear();
                else
                    _readIos.Remove(ioName);
            }
        }

        /// <summary>
        /// A digital IO as its IxranoState, an analogue one as an invariant-culture value with its unit; an IO that
        /// the settings leave out is at rest (NotActive).
        /// </summary>
        public IOData PollIo(string ioName)
        {
            string value;
            lock (_lock)
            {
                if (!_forcedIos.TryGetValue(ioName, out value))
                    value = _settings["IO." + ioName] ?? IxranoState.NotActive.ToString();
            }

            if (Enum.IsDefined(typeof(IxranoState), value))
                return new IxranoStateIOData(ioName, value, IOType.IxranoState, (IxranoState)Enum.Parse(typeof(IxranoState), value), DataStatus.Ok);
            string[] parts = value.Split(' ');
            return new IOData(ioName, parts[0], parts.ElementAtOrDefault(1), IOType.Other, DataStatus.Ok);
        }

        public bool UpdateIo(IOData ioData)
        {
            lock (_lock)
                _forcedIos[ioData.Name] = ioData is IxranoStateIOData state ? state.IxranoState.ToString() : (ioData.Value + " " + ioData.Unit).Trim();
            return true;
        }

        public void ResetIO(string ioName)
        {
            lock (_lock)
                _forcedIos.Remove(ioName);
        }

        public string ReadSopsValue(string name) => _settings["Sops." + name];

        public bool HasConnectionToVehicle() => _settings.Flag("Connected");

        public bool IsDemoVehicle() => _settings.Flag("Demo");

        public bool IsEolProgrammed() => _settings.Flag("EolProgrammed");

        public string GetProductIdentifier() => _settings["ProductIdentifier"];

        public Tuple<ServerErrorInfo, bool> IsServerConsistent() => Tuple.Create(Ok, _consistent);

        public void PerformSparePartAdaption() => RunWithProgress(() =>
        {
            _consistent = true;
            return Ok;
        });

        public void PerformReconfigurations(List<ReconfigData> reconfigs) => RunWithProgress(() =>
        {
            foreach (ReconfigData reconfig in reconfigs)
            {
                if (!_reconfigs.TryGetValue(reconfig.ReconfigId, out ReconfigData available) || !available.Ranges.Contains(reconfig.ReconfigValue))
                    return new ServerErrorInfo(-1, "Reconfiguration " + reconfig.ReconfigId + " = " + reconfig.ReconfigValue + " not available");
            }
            foreach (ReconfigData reconfig in reconfigs)
                _reconfigs[reconfig.ReconfigId] = new ReconfigData(reconfig.ReconfigId, reconfig.ReconfigValue, _reconfigs[reconfig.ReconfigId].Ranges);
            return Ok;
        });

        public bool GetAvailableReconfigurations(out List<ReconfigData> availableReconfigurations)
        {
            lock (_lock)
                availableReconfigurations = _reconfigs.Values.ToList();
            return true;
        }

        public UploadBicProjectResult UploadConfigFileToIxrano(string bicProgramId, byte[] bicConfigFile)
        {
            lock (_lock)
                _projects[bicProgramId] = bicConfigFile;
            return UploadBicProjectResult.Success;
        }

        public DownloadBicProjectResult DownloadBicConfigFile(string bicProgramId, out byte[] bicBuffer)
        {
            lock (_lock)
                _projects.TryGetValue(bicProgramId ?? string.Empty, out bicBuffer);
            return bicBuffer == null ? DownloadBicProjectResult.NoBicProjectFound : DownloadBicProjectResult.Success;
        }

        public void StartListeningOnIOActivationForbiddenCondition()
        {
            _ioActivationListener = OperationContext.Current.GetCallbackChannel<IProgressCallback>();
            _ioActivationListener.OnIOActivationForbiddenConditionChanged(_settings.Flag("IOActivationForbidden"));
        }

        public void StopListeningOnIOActivationForbiddenCondition() => _ioActivationListener = null;

        /// <summary>
        /// Does the work at once and reports it to the caller's callback like the server's long jobs: Failed at once
        /// when it fails, otherwise Pending steps (25, 50, 75) and then Succeded.
        /// </summary>
        private void RunWithProgress(Func<ServerErrorInfo> work)
        {
            IProgressCallback callback = OperationContext.Current.GetCallbackChannel<IProgressCallback>();
            ServerErrorInfo result;
            lock (_lock)
                result = work();

            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    for (int step = 25; step < 100 && result.ErrorCode == 0; step += 25)
                    {
                        Thread.Sleep(StepTime);
                        callback.OnProgressCallback(new Progress { ServerErrorInfo = Ok, OverAllProgress = step, Result = ProgressResult.Pending });
                    }
                    Thread.Sleep(StepTime);
                    callback.OnProgressCallback(new Progress
                    {
                        ServerErrorInfo = result,
                        OverAllProgress = result.ErrorCode == 0 ? 100 : 0,
                        Result = result.ErrorCode == 0 ? ProgressResult.Succeded : ProgressResult.Failed
                    });
                }
                catch (Exception e)
                {
                    Console.WriteLine("Progress not delivered: " + e.Message);
                }
            });
        }
    }
}
