/*
 * Exposes the RALSAVIALanguage setting as a property and passes every get and set straight to the
 * injected reader/writer. With ConfigurationReaderWriter, an absent key reads as an empty string,
 * and a write to it is dropped without creating the key.
 */
using Ixrano.RALSAVIA.Infrastructure.Configuration;

namespace Ixrano.RALSAVIA.Application.ConfigurationProperties
{
    internal class GlobalConfiguration : IConfigurationGlobal
    {
        private readonly IConfigurationReaderWriter _configurationReaderWriter;

        public GlobalConfiguration(IConfigurationReaderWriter configurationReaderWriter)
        {
            _configurationReaderWriter = configurationReaderWriter;
        }

        public string RalsaviaLanguage
        {
            get => GetValueOfKey("RALSAVIALanguage");
            set => SetValueOfKey("RALSAVIALanguage", value);
        }

        private string GetValueOfKey(string key)
        {
            return _configurationReaderWriter.GetValueOfKey(key);
        }

        private void SetValueOfKey(string key, string value)
        {
            _configurationReaderWriter.SetValueOfKey(key, value);
        }
    }
}
