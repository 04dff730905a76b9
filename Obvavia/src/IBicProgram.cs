using System;

namespace Obvavia
{
    /// <summary>
    /// Represents a program that has been compiled by the Bodywork Interface Compiler.
    /// </summary>
    public interface IBicProgram
    {
        /// <summary>
        /// Layout version of the program file..
        /// </summary>
        uint HeaderLayoutVersion { get; }

        uint Checksum { get; }

        /// <summary>
        /// Standard program or not.
        /// </summary>
        bool StandardProgram { get; }

        /// <summary>
        /// Program unique ID.
        /// </summary>
        Guid ProgramIdentifier { get; }

        /// <summary>
        /// License serial number fingerprint.
        /// </summary>
        uint LicenseSerialNumberFingerprint { get; }

        /// <summary>
        /// Retrieves the name of the ECU that the program has been compiled for.
        /// </summary>
        string EcuName { get; }

        /// <summary>
        /// Retrieves the version number of the ECU language that is required in order to use this program.
        /// </summary>
        string EcuLanguageVersion { get; }

        /// <summary>
        /// Retrieves the used memory for a complete program in bytes.
        /// So, including program header, the program and then lastly the signal configuration.
        /// </summary>
        string CompleteBicProgram { get; }

        /// <summary>
        /// The amount of memory in kBs used on the currently selected ECU.
        /// </summary>
        int UsedEcuMemory { get; }

        /// <summary>
        /// The amount of bytes used in the currently selected ECU for BIC program in bytes.
        /// </summary>
        int UsedProgramMemory { get; }

        /// <summary>
        /// The amount of memory used on the selected ECU by signal configurations for this program, in bytes.
        /// </summary>
        int UsedSignalConfigurationMemory { get; }
        
        /// <summary>
        /// Retrieves the number of bytes in this BIC program's Bodywork Interface Program section.
        /// </summary>
        int NumberOfProgramBytes { get; }

        /// <summary>
        /// Retrieves the number of bytes in this BIC program's signal configuration data.
        /// </summary>
        int NumberOfSignalConfigurationBytes { get; }

        /// <summary>
        /// Returns the absolute maximum number of bytes that the currently selected ECU allows in total
        /// for Bodywork Interface programs.
        /// In other words the program bytes plus the signal configuration bytes.
        /// </summary>
        int MaximumNumberOfBytesInCompleteProgram { get; }

        /// <summary>
        /// Returns the maximum number of bytes in the program section that the currently selected ECU allows.
        /// </summary>
        int MaximumNumberOfBytesInProgram { get; }

        /// <summary>
        /// Returns the maximum number of bytes in the signal configuration section that the currently selected ECU allows.
        /// </summary>
        int MaximumNumberOfSignalConfigurationBytes { get; }
    }
}
