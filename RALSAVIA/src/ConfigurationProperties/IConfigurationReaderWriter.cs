/*
 * Contract for reading and writing configuration values as strings by key.
 */
namespace Ixrano.RALSAVIA.Application.ConfigurationProperties
{
    public interface IConfigurationReaderWriter
    {
        string GetValueOfKey(string key);

        void SetValueOfKey(string key, string value);
    }
}
