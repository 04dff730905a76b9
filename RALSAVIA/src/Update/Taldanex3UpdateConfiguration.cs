/*
 * Supplies the update settings for the update framework. The update path and application id are
 * read from PropertiesHandler each time they are accessed. The version numbers come from a
 * VersionInfo taken once, at construction.
 */
using Ixrano.Taldanex.ApplicationFramework;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Application.Update
{
    public class Taldanex3UpdateConfiguration : IUpdateConfigurationInformation
    {
        private readonly VersionInfo _taldanex3VersionInfo;

        public Taldanex3UpdateConfiguration()
        {
            // The version is captured once, so later changes to
            // PropertiesHandler.CurrentTaldanex3Version do not reach an existing instance.
            _taldanex3VersionInfo = PropertiesHandler.CurrentTaldanex3Version;
        }

        public string UpdatePath => PropertiesHandler.UpdatePath;

        public int Application => PropertiesHandler.ApplicationId;

        /// <summary>
        /// Major and Minor are cast to int, while Revision and Build are passed on as strings.
        /// </summary>
        public int MajorNumber => (int)_taldanex3VersionInfo.Major;

        public int MinorNumber => (int)_taldanex3VersionInfo.Minor;

        public string RevisionNumber => _taldanex3VersionInfo.Revision;

        public string BuildNumber => _taldanex3VersionInfo.Build;
    }
}
