using Obvavia.Database;

namespace Obvavia.Ecus.Bci3
{
    partial class Bci3Database : EcuDatabase
    {
        BicLanguageVersion _bicLanguageVersion;

        public override EcuLanguageVersion CreateEcuLanguageVersion(System.Version ecuLanguageVersion)
        {
            var status = VersionStatus.FullSupport;

            // Major is checked before minor: 2.0 gives NoSupport, 1.2 gives UnsupportedFeatures,
            // 1.0 keeps FullSupport.
            if (ecuLanguageVersion.Major > 1)
            {
                status = VersionStatus.NoSupport;
            }
            else if (ecuLanguageVersion.Minor > 0)
            {
                status = VersionStatus.UnsupportedFeatures;
            }

            BicLanguageVersion bicLanguageVersion = null;
            if (ecuLanguageVersion >= new System.Version("1.0.0.0"))
            {
                bicLanguageVersion = DatabaseFactory.CreateBicLanguageVersion("1.5.0.0");
            }
            return new Obvavia.Database.EcuLanguageVersion(ecuLanguageVersion, status, bicLanguageVersion);
        }
    }
}
