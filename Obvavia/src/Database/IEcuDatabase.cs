using Obvavia.LanguageModel;

namespace Obvavia.Database
{
    /// <summary>
    /// Ecu database.
    /// </summary>
    internal interface IEcuDatabase
    {
        /// <summary>
        /// Retrieves all inputs in this Ecu database.
        /// </summary>
        /// <returns>All inputs.</returns>
        IInput[] GetAllInputs();

        /// <summary>
        /// Retrieves all outputs in this Ecu database.
        /// </summary>
        /// <returns>All outputs.</returns>
        IOutput[] GetAllOutputs();

        /// <summary>
        /// Creates a new instance of EcuLanguageVersion.
        /// </summary>
        /// <param name="ecuLanguageVersion">The version of that instance.</param>
        /// <returns>The new instance.</returns>
        IEcuLanguageVersion CreateEcuLanguageVersion(System.Version ecuLanguageVersion);
    }
}
