/*
 * Supplies the resource framework's settings from a configuration file chosen by path. The file's
 * appSettings section is loaded once in the constructor, and each property then looks up its key
 * in that loaded section, with absent keys read as empty strings. The media root path is passed
 * in, not read from the file.
 */
using System.Collections.Generic;
using System.Configuration;
using ResourceFramework;

namespace Ixrano.RALSAVIA.Application.ConfigurationProperties
{
    internal class ResourceFrameworkConfigurationProperties : IResourceFrameworkConfigurationProperties
    {
        private readonly AppSettingsSection _appSettings;

        public ResourceFrameworkConfigurationProperties(string filePath, string mediaRootPath)
        {
            var configMap = new ExeConfigurationFileMap() { ExeConfigFilename = filePath };
            var configuration = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
            _appSettings = configuration.AppSettings;
            MediaRootPath = mediaRootPath;
        }

        /// <summary>
        /// Four parts only, without Increment. An absent part leaves an empty segment, e.g. 1..3.4
        /// when MinorVersion is absent.
        /// </summary>
        public string ApplicationVersion => GetValueOfKey("MajorVersion") + '.' + GetValueOfKey("MinorVersion") + '.' + GetValueOfKey("Revision") + '.' + GetValueOfKey("Build");

        public string DataSource => GetValueOfKey("DataSource");

        public string DataSourceRootPath => GetValueOfKey("DataSourceRootPath");

        public List<string> DataIncrementRootPaths { get; internal set; }

        public string Language => GetValueOfKey("RALSAVIALanguage");

        public string MediaRootPath { get; set; }

        private string GetValueOfKey(string key)
        {
            return _appSettings.Settings[key] == null ? string.Empty : _appSettings.Settings[key].Value;
        }
    }
}
