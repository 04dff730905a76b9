/*
 * Declares a store of signal configurations, each mapped to its message-defined inputs and
 * outputs, as a read-only view and a mutable form. The mutable database adds and removes
 * configurations, loads from or merges with a read-only view, and hands out read-only views of
 * itself, either whole or limited to chosen configurations.
 */
using Obvavia.LanguageModel;
using Ixrano.SignalConfiguration;
using System.Collections.Generic;

namespace Obvavia.SignalConfig
{
    public interface IReadOnlySignalConfigurationDatabase
    {
        IEnumerable<SignalConfiguration> SignalConfigurations { get; }
        IReadOnlyDictionary<SignalConfiguration, IEnumerable<IMessageDefinedInputOutput>> ItemsPerSignalConfiguration { get; }
    }

    /// <summary>
    /// Does not derive from the read-only interface; it repeats those two members itself.
    /// </summary>
    public interface ISignalConfigurationDatabase
    {
        IEnumerable<SignalConfiguration> SignalConfigurations { get; }
        IReadOnlyDictionary<SignalConfiguration, IEnumerable<IMessageDefinedInputOutput>> ItemsPerSignalConfiguration { get; }
        void AddSignalConfiguration(SignalConfiguration signalConfiguration);
        void RemoveSignalConfiguration(SignalConfiguration signalConfiguration);
        void LoadFrom(IReadOnlySignalConfigurationDatabase database);
        IReadOnlyDictionary<string, string> MergeWith(IReadOnlySignalConfigurationDatabase other);
        IReadOnlySignalConfigurationDatabase ShallowReadonlyCopy(IEnumerable<SignalConfiguration> includedSignalConfigurations = null);
        IReadOnlySignalConfigurationDatabase AsReadonly();
    }
}
