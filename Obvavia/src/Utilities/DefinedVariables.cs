/*
 * Holds three fixed sets of OutputDrivers values, stored as bytes, that sort a driver by how it
 * drives the pin: high side, low side or push-pull.
 */
using System.Collections.Generic;
using Obvavia.Ecus;

namespace Obvavia.Utilities
{
    /// <summary>
    /// The output pin drivers (see <see cref="OutputDrivers"/>) grouped by the electrical characteristic they drive.
    /// </summary>
    internal static class DefinedVariables
    {
        /// <summary>
        /// Members are cast to byte, so a lookup such as Contains needs the driver as a byte;
        /// twelve drivers are listed here.
        /// </summary>
        public static readonly HashSet<byte> HighSideOutputPinDrivers = new HashSet<byte>
        {
            (byte)OutputDrivers.GenericDigitalSignalHighSide, (byte)OutputDrivers.EngineOilPressureHighSide,
            (byte)OutputDrivers.EngineCoolantTempPressureHighSide, (byte)OutputDrivers.FuelLevelHighSide,
            (byte)OutputDrivers.EngineLoadPercentHighSide, (byte)OutputDrivers.ServiceBrakeAirPressure1HighSide,
            (byte)OutputDrivers.ServiceBrakeAirPressure2HighSide, (byte)OutputDrivers.TransmissionOilTempHighSide,
            (byte)OutputDrivers.RetarderOilTempHighSide, (byte)OutputDrivers.TrailerWeightHighSide,
            (byte)OutputDrivers.EngineSpeedHighSide, (byte)OutputDrivers.AnaloguePwmHighSide
        };

        /// <summary>
        /// Eleven drivers; engine speed appears only in the high-side set.
        /// </summary>
        public static readonly HashSet<byte> LowSideOutputPinDrivers = new HashSet<byte>
        {
            (byte)OutputDrivers.GenericDigitalSignalLowSide, (byte)OutputDrivers.EngineOilPressureLowSide,
            (byte)OutputDrivers.EngineCoolantTempPressureLowSide, (byte)OutputDrivers.FuelLevelLowSide,
            (byte)OutputDrivers.EngineLoadPercentLowSide, (byte)OutputDrivers.ServiceBrakeAirPressure1LowSide,
            (byte)OutputDrivers.ServiceBrakeAirPressure2LowSide, (byte)OutputDrivers.TransmissionOilTempLowSide,
            (byte)OutputDrivers.RetarderOilTempLowSide, (byte)OutputDrivers.TrailerWeightLowSide,
            (byte)OutputDrivers.AnaloguePwmLowSide
        };

        /// <summary>
        /// Only the vehicle distance and vehicle speed drivers are push-pull; a driver can be
        /// checked against each set in turn to classify it.
        /// </summary>
        public static readonly HashSet<byte> PushPullOutputPinDrivers = new HashSet<byte>
        {
            (byte)OutputDrivers.VehicleDistancePushPull, (byte)OutputDrivers.VehicleSpeedPushPull
        };
    }
}
