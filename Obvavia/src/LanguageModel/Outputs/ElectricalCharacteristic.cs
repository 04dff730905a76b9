/*
 * Lists the electrical drive characteristics an output can be set to.
 */
namespace Obvavia.LanguageModel.Outputs
{
    public enum ElectricalCharacteristic
    {
        HighSide,
        LowSide,
        PushPull
    }
}
