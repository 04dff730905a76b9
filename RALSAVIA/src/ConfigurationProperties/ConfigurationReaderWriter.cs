/*
 * Reads and writes appSettings entries in one configuration file chosen by path. The file is
 * opened once in the constructor and kept for the life of the object.
 */
using System.Configuration;

namespace Ixrano.RALSAVIA.Application.ConfigurationProperties
{
    public interface IConfigurationReaderWriter
    {
        string GetValueOfKey(string key);
        void SetValueOfKey(string key, string value);
    }

    internal class ConfigurationReaderWriter : IConfigurationReaderWriter
    {
        private readonly System.Configuration.Configuration _configuration;

        public ConfigurationReaderWriter(string filePath)
        {
            _configuration = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap()
            {
                ExeConfigFilename = filePath
            }, ConfigurationUserLevel.None);
        }

        public string GetValueOfKey(string key)
        {
            // An absent key yields an empty string rather than null.
            if (_configuration.AppSettings.Settings[key] == null)
            {
                return string.Empty;
            }

            return _configuration.AppSettings.Settings[key].Value;
        }

        public void SetValueOfKey(string key, string value)
        {
            // Only a key that already exists is changed, and the whole file is saved at once. An
            // absent key is not added and nothing is written.
            if (_configuration.AppSettings.Settings[key] != null)
            {
                _configuration.AppSettings.Settings[key].Value = value;
                _configuration.Save();
            }
        }
    }
}
