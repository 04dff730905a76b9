/*
 * Extends an input pin with its switch activation, which is read-only.
 */
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Inputs
{
    public interface IDigitalInputPin : IInputPin
    {
        SwitchActivation SwitchActivation { get; }
    }
}
