using System;
using System.Configuration;
using System.IO;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.Taldanex.ApplicationFramework
{
    /// <summary>
    /// Program properties read from the appSettings of the application's configuration, and whether the
    /// TALDANEX3 application configuration lies beside the program.
    /// </summary>
    public static class PropertiesHandler
    {
        public static bool DoesTaldanex3ApplicationConfigExist => File.Exists(Path.Combine(AppContext.BaseDirectory, "TALDANEX3Application.config"));

        public static string CurrentRalsaviaLanguage => GetValueOfKey("RALSAVIALanguage");

        public static string UpdatePath => GetValueOfKey("UpdatePath");

        public static bool IsInDeveloperMode => GetValueOfKey("DeveloperMode").Equals("true", StringComparison.OrdinalIgnoreCase);

        public static int ApplicationId => int.TryParse(GetValueOfKey("ApplicationId"), out int id) ? id : 0;

        public static VersionInfo CurrentTaldanex3Version =>
            new VersionInfo(ParseNumber(GetValueOfKey("MajorVersion")), ParseNumber(GetValueOfKey("MinorVersion")), GetValueOfKey("Revision"), GetValueOfKey("Build"));

        private static uint ParseNumber(string value) => uint.TryParse(value, out uint number) ? number : 0;

        private static string GetValueOfKey(string key) => ConfigurationManager.AppSettings[key] ?? string.Empty;
    }
}
