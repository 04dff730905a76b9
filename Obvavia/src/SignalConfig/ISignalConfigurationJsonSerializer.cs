/*
 * Declares serialization of a read-only signal configuration database to a JSON string.
 */
namespace Obvavia.SignalConfig
{
    public interface ISignalConfigurationJsonSerializer
    {
        string Serialize(IReadOnlySignalConfigurationDatabase db);
    }
}
