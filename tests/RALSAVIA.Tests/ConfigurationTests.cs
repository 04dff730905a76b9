/*
 * Tests that write a throwaway appSettings XML file, open it through ConfigurationReaderWriter and
 * check what Configuration and GlobalConfiguration read back and save. Write builds one add
 * element per key/value pair, so each test lists only the keys it needs. Dispose deletes the
 * folder and everything in it after each test.
 */
using System;
using System.IO;
using Ixrano.RALSAVIA.Application.ConfigurationProperties;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Xunit;

namespace RALSAVIA.Tests
{
    // The local RalsaViaApplication.config and the global one, as App's constructor reads them.
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own
        /// GUID-named folder under the temp path. Write creates the folder; nothing else does.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ralsavia_cfg_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The check is needed because MissingGlobalConfigurationReadsEmpty never calls Write,
            // so its folder does not exist, and Directory.Delete would throw on a missing folder.
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private string Write(params (string Key, string Value)[] settings)
        {
            Directory.CreateDirectory(_folder);
            string path = Path.Combine(_folder, "RalsaViaApplication.config");
            // Keys and values go into the XML without escaping, so they must not contain quotes, <
            // or &, or the file will not parse.
            string adds = string.Concat(Array.ConvertAll(settings, s => $"<add key=\"{s.Key}\" value=\"{s.Value}\" />"));
            File.WriteAllText(path, $"<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>{adds}</appSettings></configuration>");
            return path;
        }

        [Fact]
        public void VersionJoinsNumbersReleaseTypeAndName()
        {
            var configuration = new Configuration(new ConfigurationReaderWriter(Write(
                ("MajorVersion", "2"), ("MinorVersion", "1"), ("Revision", "3"), ("Build", "4"), ("Increment", "5"),
                ("ReleaseType", "2"), ("ReleaseName", "Beta"), ("DeveloperMode", "TRUE"), ("RDMode", "no"))));

            // The five numbers are joined with dots, ReleaseType 2 shows as FieldTest, and the
            // name is added in brackets. DeveloperMode "TRUE" reads as true and RDMode "no" reads
            // as false.
            Assert.Equal("2.1.3.4.5 FieldTest [Beta]", configuration.Version);
            Assert.True(configuration.DeveloperMode);
            Assert.False(configuration.RDMode);
        }

        [Theory]
        [InlineData("0", "", "1.0.0.0.0")]
        [InlineData("x", "", "1.0.0.0.0 Unknown")]
        [InlineData("9", "R7", "1.0.0.0.0 Unknown [R7]")]
        public void ReleaseTypeOutsideTheEnumIsUnknown(string releaseType, string releaseName, string version)
        {
            var configuration = new Configuration(new ConfigurationReaderWriter(Write(
                ("MajorVersion", "1"), ("MinorVersion", "0"), ("Revision", "0"), ("Build", "0"), ("Increment", "0"),
                ("ReleaseType", releaseType), ("ReleaseName", releaseName))));
            Assert.Equal(version, configuration.Version);
        }

        [Theory]
        [InlineData("Noe", Skins.Noe)]
        [InlineData("Unknown", Skins.Ixrano)]
        public void SkinFallsBackToIxrano(string skin, Skins expected)
        {
            // The second row shows that any skin name that is not recognised gives Ixrano.
            Assert.Equal(expected, new Configuration(new ConfigurationReaderWriter(Write(("Skin", skin)))).DefaultSkin);
        }

        [Fact]
        public void LanguageIsSavedAndAbsentKeysAreNotAdded()
        {
            string path = Write(("RALSAVIALanguage", "en-GB"));
            var configuration = new Configuration(new ConfigurationReaderWriter(path));
            configuration.Language = "sv-SE";
            configuration.Increment = "7";

            // This is a fresh instance over the same file, so the language can only come from what
            // the setter saved. Increment was not in the file, so setting it added nothing and it
            // reads back as empty.
            var reread = new Configuration(new ConfigurationReaderWriter(path));
            Assert.Equal("sv-SE", reread.Language);
            Assert.Equal(string.Empty, reread.Increment);
        }

        [Fact]
        public void MissingGlobalConfigurationReadsEmpty()
        {
            // The file lies in a folder that is never created. Reading it gives empty strings, and
            // setting a value does not stick.
            var global = new GlobalConfiguration(new ConfigurationReaderWriter(Path.Combine(_folder, "RalsaviaApplicationGlobal.config")));
            Assert.Equal(string.Empty, global.RalsaviaLanguage);
            global.RalsaviaLanguage = "de-DE";
            Assert.Equal(string.Empty, global.RalsaviaLanguage);
        }
    }
}
