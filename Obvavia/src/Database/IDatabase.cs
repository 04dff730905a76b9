using Obvavia.LanguageModel;
using Obvavia.InternalVariables;
using Obvavia.SignalConfig;

namespace Obvavia.Database
{
    /// <summary>
    /// Represents a database that contains information about
    /// appropriate compilable items for a certain type of
    /// Bodywork Interface ECU and a certain Bodywork Interface Language version.
    /// The concepts of an Bodywork Interface ECU and a Bodywork Interface Language version
    /// are defined in the C# interface reference guide. The database acts on input
    /// from the end-user according to those concepts.
    /// </summary>
    public interface IDatabase : ISignalConfigurationDatabase, IInternalVariableDatabase
    {
        /// <summary>
        /// Retrieves the version name of the Bodywork Interface Language version
        /// that this database describes.
        /// </summary>
        string BicLanguageVersion { get; }

        /// <summary>
        /// Retrieves the name of the Bodywork Interface ECU that this database describes.
        /// </summary>
        string EcuName { get; }

        /// <summary>
        /// Retrieves the version number of the Bodywork Interface Language version
        /// that is used by the ECU that is interpreted in this database,
        /// as a string according to the X.Y.Z format.
        /// </summary>
        string EcuLanguageVersion { get; }

        /// <summary>
        /// Retrieves the version status of the Bodywork Interface Language version
        /// that is used by the ECU that is interpreted in this database.
        /// A version can be supported to various degrees by a Bodywork Interface ECU.
        /// </summary>
        VersionStatus EcuLanguageVersionStatus { get; }

        /// <summary>
        /// Retrieves all operators that exist in the current Bodywork Interface
        /// language version in the current Bodywork Interface ECU language version.
        /// Can be used when extracting language tables.
        /// </summary>
        /// <returns>An array of the inputs that are available.</returns>
        IOperator[] GetAllOperators();

        /// <summary>
        /// Retrieves all inputs that exist in the ECU. Can be used when extracting language tables.
        /// </summary>
        /// <returns>An array of the inputs that are available.</returns>
        IInput[] GetAllInputs();

        /// <summary>
        /// Retrieves all outputs that exist in the ECU. Can be used when extracting language tables.
        /// </summary>
        /// <returns>An array of the inputs that are available.</returns>
        IOutput[] GetAllOutputs();

        /// <summary>
        /// Retrieves all operators that exist in the current Bodywork Interface
        /// language version in the current Bodywork Interface ECU language version.
        /// </summary>
        /// <returns>An array of the inputs that are available.</returns>
        IOperator[] GetAvailableOperatorsInBicLanguageVersion();

        /// <summary>
        /// Retrieves all inputs that are available in the ECU.
        /// </summary>
        /// <returns>An array of the inputs that are available.</returns>
        IInput[] GetAvailableInputs();

        /// <summary>
        /// Retrieves all outputs that are available in the ECU.
        /// </summary>
        /// <returns>An array of the outputs that are available.</returns>
        IOutput[] GetAvailableOutputs();

        /// <summary>
        /// Retrieves all operators that are available in the ECU.
        /// </summary>
        /// <returns>An array of the outputs that are available.</returns>
        IOperator[] GetAvailableOperators();

        /// <summary>
        /// Retrieves an instance of the unknown input.
        /// </summary>
        /// <returns>The unknown input.</returns>
        IInput GetUnknownInput();

        /// <summary>
        /// Retrieves an instance of the unknown output.
        /// </summary>
        /// <returns>The unknown output.</returns>
        IOutput GetUnknownOutput();

        /// <summary>
        /// Is true if the current Bodywork Interface language version
        /// and Bodywork Interface ECU language version both contain the
        /// compilable item provided through the inputToTest parameter.
        /// </summary>
        /// <param name="inputToTest">The input to test.</param>
        /// <returns>Returns a boolean value.</returns>
        bool GetIfAvailable(IInput inputToTest);

        /// <summary>
        /// Is true if the current Bodywork Interface language version
        /// and Bodywork Interface ECU language version both contain the
        /// compilable item provided through the outputToTest parameter.
        /// </summary>
        /// <param name="outputToTest">The output to test.</param>
        /// <returns>Returns a boolean value.</returns>
        bool GetIfAvailable(IOutput outputToTest);

        /// <summary>
        /// Is true if the current Bodywork Interface language version
        /// and Bodywork Interface ECU language version both contain the
        /// compilable item provided through the operatorToTest parameter.
        /// </summary>
        /// <param name="operatorToTest">The operator to test.</param>
        /// <returns>Returns a boolean value.</returns>
        bool GetIfAvailable(IOperator operatorToTest);

        /// <summary>
        /// Is true if the selected ECU bic language version has a certain compilable item provided
        /// through the operatorToTest parameter.
        /// </summary>
        /// <param name="operatorToTest">The operator to test.</param>
        /// <returns>Returns a boolean value.</returns>
        bool GetIfAvailableInCurrentBicLanguageVersion(IOperator operatorToTest);

        /// <summary>
        /// Checks Bic program version compatibility with ECU language interface version.
        /// </summary>
        /// <param name="bicProgram">Bic program to check.</param>
        VersionStatus CheckBicProgramCompatibility(IBicProgram bicProgram);

        /// <summary>
        /// Get signal name suffix for a specific signal
        /// </summary>
        int GetSignalNameSuffixForIdentifier(ushort id);

        /// <summary>
        /// Get size of available digital message identifier space
        /// </summary>
        /// <returns>Size of available digital message identifier space</returns>
        int GetSizeOfAvailableDigitalIdentifierSpace();
    }
}
