using System;
using System.Configuration;
using System.IO;
using Ixrano.Taldanex.Infrastructure;
using GlobalConfigurationManager = Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager;

namespace Ixrano.Taldanex.ApplicationFramework
{
    /// <summary>
    /// Program properties read from the appSettings of the application's configuration, and whether the
    /// TALDANEX3 application configuration lies beside the program. The language is the one kept in the
    /// global configuration, the application configuration's while there is none.
    /// </summary>
    public static class PropertiesHandler
    {
        public static bool DoesTaldanex3ApplicationConfigExist => File.Exists(Path.Combine(AppContext.BaseDirectory, "TALDANEX3Application.config"));

        public static string CurrentRalsaviaLanguage =>
            string.IsNullOrEmpty(GlobalConfigurationManager.GlobalConfiguration?.RalsaviaLanguage) ? GetValueOfKey("RALSAVIALanguage") : GlobalConfigurationManager.GlobalConfiguration.RalsaviaLanguage;

        public static string UpdatePath => GetValueOfKey("UpdatePath");

        public static bool IsInDeveloperMode => GetValueOfKey("DeveloperMode").Equals("true", StringComparison.OrdinalIgnoreCase);

        public static int ApplicationId => int.TryParse(GetValueOfKey("ApplicationId"), out int id) ? id : 0;

        public static VersionInfo CurrentTaldanex3Version =>
            new VersionInfo(ParseNumber(GetValueOfKey("MajorVersion")), ParseNumber(GetValueOfKey("MinorVersion")), GetValueOfKey("Revision"), GetValueOfKey("Build"));

        private static uint ParseNumber(string value) => uint.TryParse(value, out uint number) ? number : 0;

        private static string GetValueOfKey(string key) => ConfigurationManager.AppSettings[key] ?? string.Empty;
    }
}
