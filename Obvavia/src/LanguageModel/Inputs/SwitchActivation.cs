/*
 * Lists active-high and active-low switch polarities, plus a NotApplicable value.
 */
namespace Obvavia.LanguageModel.Inputs
{
    public enum SwitchActivation
    {
        NotApplicable,
        ActiveHigh,
        ActiveLow
    }
}
