/*
 * Defines a two-value resistance range and an input pin whose range can be both read and set.
 */
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Inputs
{
    public enum ResistanceRange
    {
        Low,
        High
    }

    public interface IResistanceInputPin : IInputPin
    {
        ResistanceRange ResistanceRange { get; set; }
    }
}
