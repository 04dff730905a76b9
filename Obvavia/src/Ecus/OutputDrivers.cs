/*
 * Byte-coded output driver kinds, so every value must fit in the range 0 to 255.
 */
namespace Obvavia.Ecus
{
    /// <summary>
    /// Member names follow OutputType, but the numbers differ. OutputType counts from 0 while this
    /// enum starts at 1 and skips 4 to 15. A numeric cast between the two enums therefore does not
    /// keep the name: OutputType.EngineOilPressureHighSide is 3, which here is
    /// GenericDigitalSignalLowSide.
    /// </summary>
    internal enum OutputDrivers : byte
    {
        GenericInternalDigitalSignal            = 1,
        GenericDigitalSignalHighSide            = 2,
        GenericDigitalSignalLowSide             = 3,
        /// <summary>
        /// Values jump from 3 to 16 here, so the numbers 4 to 15 have no member.
        /// </summary>
        EngineOilPressureHighSide               = 16,
        EngineOilPressureLowSide                = 17,
        EngineCoolantTempPressureHighSide       = 18,
        EngineCoolantTempPressureLowSide        = 19,
        FuelLevelHighSide                       = 20,
        FuelLevelLowSide                        = 21,
        EngineLoadPercentHighSide               = 22,
        EngineLoadPercentLowSide                = 23,
        ServiceBrakeAirPressure1HighSide        = 24,
        ServiceBrakeAirPressure1LowSide         = 25,
        ServiceBrakeAirPressure2HighSide        = 26,
        ServiceBrakeAirPressure2LowSide         = 27,
        TransmissionOilTempHighSide             = 28,
        TransmissionOilTempLowSide              = 29,
        RetarderOilTempHighSide                 = 30,
        RetarderOilTempLowSide                  = 31,
        TrailerWeightHighSide                   = 32,
        TrailerWeightLowSide                    = 33,
        EngineSpeedHighSide                     = 34,
        VehicleDistancePushPull                 = 35,
        VehicleSpeedPushPull                    = 36,
        EngineSpeedInternalAnalogueSignal       = 37,
        AnaloguePwmHighSide                     = 38,
        AnaloguePwmLowSide                      = 39,
        GenericAnalogueSignal                   = 40,
        /// <summary>
        /// Highest value in the enum, 41.
        /// </summary>
        InternalSetSignal                       = 41

    }
}
