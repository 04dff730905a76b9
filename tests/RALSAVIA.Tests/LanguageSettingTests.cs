/*
 * Copies the global configuration shipped next to the test binaries into a uniquely named temp
 * file and points the static ConfigurationManager.GlobalConfiguration at it. The test sets the
 * language, then replaces the instance with a fresh one over the same file, so
 * PropertiesHandler.CurrentRalsaviaLanguage must get its value from the file. The finally block
 * sets the static back to null and deletes the copy, so later tests see neither.
 */
using System;
using System.IO;
using Ixrano.RALSAVIA.Application.ConfigurationProperties;
using Ixrano.Taldanex.ApplicationFramework;
using Xunit;
using ConfigurationManager = Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager;

namespace RALSAVIA.Tests
{
    // The language chosen in the settings is written to the global configuration and read back at the next start.
    public class LanguageSettingTests
    {
        [Fact]
        public void ChosenLanguageIsReadBackFromTheShippedGlobalConfiguration()
        {
            string path = Path.Combine(Path.GetTempPath(), "ralsavia_global_" + Guid.NewGuid().ToString("N") + ".config");
            // Working on a copy leaves the shipped file as it was for other tests.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "RalsaviaApplicationGlobal.config"), path);
            try
            {
                ConfigurationManager.GlobalConfiguration = new GlobalConfiguration(new ConfigurationReaderWriter(path));
                ConfigurationManager.GlobalConfiguration.RalsaviaLanguage = "sv-SE";

                ConfigurationManager.GlobalConfiguration = new GlobalConfiguration(new ConfigurationReaderWriter(path));
                Assert.Equal("sv-SE", PropertiesHandler.CurrentRalsaviaLanguage);
            }
            finally
            {
                ConfigurationManager.GlobalConfiguration = null;
                File.Delete(path);
            }
        }
    }
}
