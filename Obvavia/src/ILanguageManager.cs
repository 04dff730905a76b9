using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel;
using Obvavia.SignalConfig;

namespace Obvavia
{
    /// <summary>
    /// Represents the Ecu language manager that is responsible for
    /// managing a Bodywork Interface Configuration according to a
    /// specific BIC language version while offering the possibility
    /// to compile that Bodywork Interface Configuration into an executable
    /// Bodywork Interface Program that can operate on a specific
    /// ECU of Ixrano's Suite 3.1 SL system.
    /// Use this interface to handle Bodywork Interface Configurations
    /// and executable Bodywork Interface Programs.
    /// </summary>
    public interface ILanguageManager
    {
        /// <summary>
        /// Retrieves a database that contains information about the Bodywork Interface ECU Language Version
        /// that was decided when the language manager was ceated.
        /// </summary>
        IDatabase Database { get; }

        /// <summary>
        /// Is true if only information from the local database is used. I.e. no information from Elektra.
        /// </summary>
        bool OfflineUsage { get; }

        /// <summary>
        /// Retrieves the Bodywork Interface Configuration that this language manager currently controls.
        /// </summary>
        IBodyworkInterfaceConfiguration Bic { get; }

        /// <summary>
        /// Compiles the managed Bodywork Interface Configuration to an executable
        /// Bodywork Interface Program. The configuration is verified when attempting to compile it.
        /// </summary>
        /// <param name="createStandardProgram">Create a standard program? A standard program may be loaded into a display</param>
        /// <param name="licenseSerialNumberFingerprint">
        ///     The license serial number fingerprint to set. This number relates to the
        ///     Signal Configuration database that is used by the Language manager.
        /// </param>
        /// <returns>The compiled program.</returns>
        IBicProgram CompileBic(bool createStandardProgram = false, uint licenseSerialNumberFingerprint = 0u);

        /// <summary>
        /// Converts signal configurations to a list of bytes that can be deserialized to restore the original data.
        /// </summary>
        /// <param name="signalConfigurationDatabase">
        ///     Signal configurations to serialize. If null, use the current database maintained by the language manager.
        /// </param>
        /// <returns>Serialized form of signal configurations.</returns>
        IEnumerable<byte> SerializeSignalConfigurations(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase = null);

        /// <summary>
        /// Converts serialized form of signal configurations back to usable form.
        /// </summary>
        /// <param name="signalConfigurationsData">Serialized signal configurations to deserialize.</param>
        /// <returns>Usable signal configurations.</returns>
        IReadOnlySignalConfigurationDatabase DeserializeSignalConfigurations(IEnumerable<byte> signalConfigurationsData);

        /// <summary>
        /// Replaces the current signal configurations with those from the incoming database.
        /// Any real signals connected to message inputs/outputs will be replaced with
        /// new signals with different names if the new signal configuration database
        /// has signals with corresponding identifiers and the same names as the signals
        /// connected to the message inputs/outputs. This is done to avoid a single signal
        /// instance that is part of multiple different signal configuration databases
        /// at the same time.
        /// </summary>
        /// <param name="signalConfigurationDatabase">Signal configuration database that is to take the place of the current one</param>
        void ReplaceSignalConfigurations(IReadOnlySignalConfigurationDatabase signalConfigurationDatabase);

        /// <summary>
        /// Compiles the managed Bodywork Interface Configuration to an executable
        /// Bodywork Interface Program. The configuration is verified when attempting to compile it.
        /// </summary>
        /// <param name="createStandardProgram">Create a standard program? A standard program may be loaded into a display</param>
        /// <param name="licenseSerialNumberFingerprint">
        ///     The license serial number fingerprint to set. This number relates to the
        ///     Signal Configuration database that is used by the Language manager.
        /// </param>
        /// <param name="programIdentifier">Program unique Guid</param>
        /// <returns></returns>
        IBicProgram CompileBic(bool createStandardProgram, uint licenseSerialNumberFingerprint, Guid programIdentifier);
    
        /// <summary>
        /// Decompiles the program into a schema.
        /// Use this inteface for testing purposes only.
        /// In larger applications we recommend that the decompiled
        /// schema is replaced.
        /// </summary>
        /// <param name="bicProgram">The program to decompile.</param>
        void DecompileBicProgram(IBicProgram bicProgram);

        /// <summary>
        /// Attempts to verify if the current Bodywork Interface Configuration holds any language errors.
        /// Verify assumes that all external connections are connected, that the programmer has made no mistakes
        /// when designing the schema, that no schema contains any compile errors and that the BIC configuration
        /// is supported by the ECU language.
        /// </summary>
        /// <returns>A boolean value indicating whether the current BIC configuration is error free.</returns>
        bool VerifyBic();

        /// <summary>
        /// Adds a method which should be invoked when this language manager attempts to read resource files.
        /// The method should have this signature:
        /// <para>
        /// void methodName(string traceLine);
        /// </para>
        /// </summary>
        /// <param name="traceCallback">The method that is to be invoked.</param>
        void AddTraceCallback(TraceCallback traceCallback);

        /// <summary>
        /// Removes a method to be invoked when this language manager attempts to read resource files.
        /// The method should have this signature:
        /// <para>
        /// void methodName(string traceLine);
        /// </para>
        /// </summary>
        /// <param name="traceCallback">The method that is to be removed.</param>
        void RemoveTraceCallback(TraceCallback traceCallback);

        /// <summary>
        /// Is true if Connected Bodywork program is supported.
        /// </summary>
        bool IsConnectedBodyworkSupported { get; }

        /// <summary>
        /// Is true if Dynamic extern can is supported.
        /// </summary>
        bool IsDynamicExternCanSupported { get; }

        /// <summary>
        /// Is true if Internal variables is supported.
        /// </summary>
        bool IsInternalVariableSupported { get; }
    }

        /// <summary>
        ///  Delegate for tracing internal processes within the Bic2Point0, if enabled tracing will be through this method.
        /// </summary>
        /// <param name="traceLine">the trace message</param>
        public delegate void TraceCallback(string traceLine);
}
