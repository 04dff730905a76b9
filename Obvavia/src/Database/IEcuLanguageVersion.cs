namespace Obvavia.Database
{
    /// <summary>
    /// A Bodywork Interface Logic language version.
    /// </summary>
    internal interface IEcuLanguageVersion
    {
        /// <summary>
        /// A ECU Language version as a string.
        /// </summary>
        string LanguageVersion { get; }

        /// <summary>
        /// The available status to determine if a language is a alpha, beta, or a very stable version.
        /// </summary>
        VersionStatus LanguageVersionStatus { get; }

        /// <summary>
        /// Bic Language version.
        /// </summary>
        IBicLanguageVersion BicLanguageVersion { get; }
    }
}
