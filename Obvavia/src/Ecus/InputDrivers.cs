/*
 * Byte-coded input driver kinds.
 */
namespace Obvavia.Ecus
{
    /// <summary>
    /// Numbering starts at 1, so default(InputDrivers) is 0, which matches no member.
    /// </summary>
    internal enum InputDrivers : byte
    {
        GenericInternalSignal          = 1,
        GenericExternalDigitalSignal   = 2,
        EngineSpeedSignal              = 3,
        AnalogueResistanceLowRange     = 4,
        AnalogueResistanceHighRange    = 5,
        AnalogueMidRange               = 6
    }
}
