/*
 * Enumerates output kinds, from physical pins to control, message and internal-variable signals.
 */
namespace Obvavia.LanguageModel
{
    public enum OutputType
    {
        OutputPin,
        ControlSignal,
        UnknownOutput,
        MessageOutput,
        InternalVariableSetSignal
    }
}
