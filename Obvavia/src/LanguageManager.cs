using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.LanguageModel;
using Obvavia.SignalConfig;

namespace Obvavia
{
    /// <summary>
    /// The BIC language of one ECU: its database (inputs, outputs and operators of the ECU language
    /// version), the BIC being edited, and compiling, decompiling and verifying it.
    /// </summary>
    internal class LanguageManager : ILanguageManager
    {
        private readonly Database.Database _database;
        private BodyworkInterfaceConfiguration _bic = new BodyworkInterfaceConfiguration();
        private TraceCallback _traceCallbacks;

        public LanguageManager(Database.Database database, bool offlineUsage)
        {
            _database = database;
            OfflineUsage = offlineUsage;
        }

        public IDatabase Database => _database;

        public bool OfflineUsage { get; }

        public IBodyworkInterfaceConfiguration Bic => _bic;

        /// <summary>
        /// Signal configurations, connected bodyworks and internal variables all need the signal
        /// configuration memory that BIC programs have from ECU language version 1.2 and on BCI3.
        /// </summary>
        private bool HasSignalConfigurationMemory =>
            _database.EcuLanguageVersion >= new Version(1, 2, 0, 0) || _database.EcuName.ToUpper() == "BCI3";

        public bool IsConnectedBodyworkSupported => HasSignalConfigurationMemory;

        public bool IsDynamicExternCanSupported => HasSignalConfigurationMemory;

        public bool IsInternalVariableSupported => HasSignalConfigurationMemory;

        public IBicProgram CompileBic(bool createStandardProgram = false, uint licenseSerialNumberFingerprint = 0u)
        {
            // Each call without an identifier gets a fresh Guid, so two compilations of the same
            // BIC carry different program identifiers.
            return CompileBic(createStandardProgram, licenseSerialNumberFingerprint, Guid.NewGuid());
        }

        public IBicProgram CompileBic(bool createStandardProgram, uint licenseSerialNumberFingerprint, Guid programIdentifier)
        {
            // The errors stay on the BIC, its schemas, items and connections, as VerifyBic leaves them.
            if (!VerifyBic())
            {
                throw new CompilationException("The BIC configuration has errors and can not be compiled.");
            }

            var compiler = _database.GetLanguageCompiler();
            // ToList runs the compiler once and keeps its bytes, so Count and the BicProgram
            // constructor both use the same data.
            var programData = compiler.Compile(Trace, _bic, _database).ToList();
            // When any signal configuration exists, this count is one more than the serialized
            // length, e.g. 40 serialized bytes give 41, and with 300 bytes in all the program part
            // is 259. The serializer gets no trace callback here, so counting adds no trace lines.
            var numberOfSignalConfigurationBytes = _database.SignalConfigurationDatabase.SignalConfigurations.Any()
                ? 1 + new SignalConfigurationSerializer(_database.SignalConfigurationDatabase, null).Serialize().Count()
                : 0;

            return new BicProgram(
                _database.EcuName,
                _database.EcuLanguageVersion,
                createStandardProgram,
                licenseSerialNumberFingerprint,
                programIdentifier,
                programData.Count - numberOfSignalConfigurationBytes,
                numberOfSignalConfigurationBytes,
                programData);
        }

        public void DecompileBicProgram(IBicProgram bicProgram)
        {
            // The cast requires a BicProgram; any other IBicProgram implementation throws
            // InvalidCastException.
            var program = (BicProgram)bicProgram;
            var decompiler = _database.GetLanguageDecompiler(program.EcuLanguageVersion);

            // ToList snapshots the configurations before each one is removed.
            foreach (var signalConfiguration in _database.SignalConfigurationDatabase.SignalConfigurations.ToList())
            {
                _database.SignalConfigurationDatabase.RemoveSignalConfiguration(signalConfiguration);
            }

            foreach (var internalVariable in _database.InternalVariableDatabase.InternalVariables.ToList())
            {
                _database.InternalVariableDatabase.RemoveInternalVariable(internalVariable);
            }

            program.ResetProgramDataQueue();
            try
            {
                // If this throws, the signal configurations and internal variables are already
                // removed while _bic still holds the previous BIC.
                _bic = decompiler.Decompile(Trace, program, _database);
            }
            catch (DecompilationException e) when (!(e is PossibleUnsupportedFeatureDecompilationException) &&
                                                   _database.CheckBicProgramCompatibility(program) == VersionStatus.UnsupportedFeatures)
            {
                // Wrapped only when the failure is not already of this kind and the database
                // reports unsupported features for the program; otherwise the original exception
                // propagates.
                throw new PossibleUnsupportedFeatureDecompilationException(e);
            }
        }

        /// <summary>
        /// Verifies the BIC; true if neither the BIC nor any schema, item or connection has an error.
        /// </summary>
        public bool VerifyBic()
        {
            // Errors from an earlier verification are cleared first, so only the errors found now
            // decide the result.
            _bic.ClearErrors();
            return _bic.Verify(_database, OfflineUsage);
        }

        public IEnumerable<byte> SerializeSignalConfigurations(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase = null)
        {
            // With no database given, the manager's own signal configurations are serialized.
            return new SignalConfigurationSerializer(signalConfigurationDatabase ?? _database.SignalConfigurationDatabase, Trace).Serialize();
        }

        public IReadOnlySignalConfigurationDatabase DeserializeSignalConfigurations(IEnumerable<byte> signalConfigurationsData)
        {
            // The second result of Deserialize is discarded.
            return new SignalConfigurationDeserializer().Deserialize(signalConfigurationsData, out _, Trace);
        }

        public void ReplaceSignalConfigurations(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase)
        {
            foreach (var signalConfiguration in _database.SignalConfigurationDatabase.SignalConfigurations.ToList())
            {
                _database.SignalConfigurationDatabase.RemoveSignalConfiguration(signalConfiguration);
            }

            // The configurations were all removed first, so the database ends up with only the
            // loaded ones.
            _database.SignalConfigurationDatabase.LoadFrom(signalConfigurationDatabase);
        }

        public void AddTraceCallback(TraceCallback traceCallback)
        {
            // Delegate combining: adding the same callback twice makes it run twice per trace
            // line, and each removal drops one occurrence.
            _traceCallbacks += traceCallback;
        }

        public void RemoveTraceCallback(TraceCallback traceCallback)
        {
            _traceCallbacks -= traceCallback;
        }

        private void Trace(string traceLine)
        {
            _traceCallbacks?.Invoke(traceLine);
        }
    }
}
