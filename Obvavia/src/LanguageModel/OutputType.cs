using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Specifies the type of the output that is provided by the compilable item.
    /// </summary>
    [Serializable]
    public enum OutputType
    {
        // NOTE to implementers: If you change this file you probably 
        // need to change the SPL TABLE in BodyworkInterfaceProgramProtocolVersions.json!
        
        /// <summary>
        /// Generic internal digital signal.
        /// </summary>
        GenericInternalDigitalSignal,

        /// <summary>
        /// Generic digital signal high side.
        /// </summary>
        GenericDigitalSignalHighSide,
       
        /// <summary>
        /// Generic digital signal low side.
        /// </summary>
        GenericDigitalSignalLowSide,

        /// <summary>
        /// Engine oil pressure high side.
        /// </summary>
        EngineOilPressureHighSide,

        /// <summary>
        /// Engine oil pressure low side.
        /// </summary>
        EngineOilPressureLowSide,

        /// <summary>
        /// Engine coolant temp pressure high side.
        /// </summary>
        EngineCoolantTempPressureHighSide,

        /// <summary>
        /// Engine coolant temp pressure low side.
        /// </summary>
        EngineCoolantTempPressureLowSide,

        /// <summary>
        /// Fuel level high side.
        /// </summary>
        FuelLevelHighSide,

        /// <summary>
        /// Fuel level low side.
        /// </summary>
        FuelLevelLowSide,

        /// <summary>
        /// Engine load percent high side.
        /// </summary>
        EngineLoadPercentHighSide,

        /// <summary>
        /// Engine load percent low side.
        /// </summary>
        EngineLoadPercentLowSide,
       
        /// <summary>
        /// Service Brake Air Pressure 1 high side.
        /// </summary>
        ServiceBrakeAirPressure1HighSide,

        /// <summary>
        /// Service Brake Air Pressure 1 low side.
        /// </summary>
        ServiceBrakeAirPressure1LowSide,

        /// <summary>
        /// Service Brake Air Pressure 2 high side.
        /// </summary>
        ServiceBrakeAirPressure2HighSide,

        /// <summary>
        /// Service Brake Air Pressure 2 low side.
        /// </summary>
        ServiceBrakeAirPressure2LowSide,
       
        /// <summary>
        /// Transmission oil temp high side.
        /// </summary>
        TransmissionOilTempHighSide,

        /// <summary>
        /// Transmission oil temp low side.
        /// </summary>
        TransmissionOilTempLowSide,

        /// <summary>
        /// Retarder oil temp high side.
        /// </summary>
        RetarderOilTempHighSide,

        /// <summary>
        /// Retarder oil temp low side.
        /// </summary>
        RetarderOilTempLowSide,
 
        /// <summary>
        /// Trailer weight high side.
        /// </summary>
        TrailerWeightHighSide,

        /// <summary>
        /// Trailer weight low side.
        /// </summary>
        TrailerWeightLowSide,

        /// <summary>
        /// Engine speed high side.
        /// </summary>
        EngineSpeedHighSide,

        /// <summary>
        /// Vehicle distance push pull.
        /// </summary>
        VehicleDistancePushPull,

        /// <summary>
        /// Vehicle speed push pull.
        /// </summary>
        VehicleSpeedPushPull,

        /// <summary>
        /// Engine speed internal analogue signal.
        /// </summary>
        EngineSpeedInternalAnalogueSignal,

        /// <summary>
        /// Analogue PWM high side.
        /// </summary>
        AnaloguePwmHighSide,

        /// <summary>
        /// Analogue PWM low side.
        /// </summary>
        AnaloguePwmLowSide,

        /// <summary>
        /// Generic analogue signal.
        /// </summary>
        GenericAnalogueSignal,

        /// <summary>
        /// Represent a internal signal, that can be used with internal variables.
        /// </summary>
        InternalSetSignal
    }
}
