/*
 * Immutable record pairing an ECU language version and its support status with its BIC language
 * version, exposed to IEcuLanguageVersion with the version turned into text.
 */
using System;

namespace Obvavia.Database
{
    internal class EcuLanguageVersion : IEcuLanguageVersion
    {
        public Version LanguageVersion { get; }
        /// <summary>
        /// Version.ToString prints only the components that were set: new Version(1, 2) gives
        /// "1.2", while new Version(1, 2, 3) gives "1.2.3".
        /// </summary>
        string IEcuLanguageVersion.LanguageVersion => this.LanguageVersion.ToString();

        public VersionStatus LanguageVersionStatus { get; }
        IBicLanguageVersion IEcuLanguageVersion.BicLanguageVersion => this.BicLanguageVersion;
        
        public EcuLanguageVersion(Version languageVersion, VersionStatus languageVersionStatus, BicLanguageVersion bicLanguageVersion)
        {
            LanguageVersion       = languageVersion;
            LanguageVersionStatus = languageVersionStatus;
            BicLanguageVersion    = bicLanguageVersion;
        }

        public BicLanguageVersion BicLanguageVersion { get; }

        public override string ToString() => LanguageVersion.ToString();
    }
}
