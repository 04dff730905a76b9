using System;

namespace Obvavia.Errors
{
    /// <summary>
    /// Language errors that are specific for BCI3.
    /// Remember to change the JSON definitions when extending these error codes.
    /// </summary>
    [Serializable]
    public enum Bci3SpecificLanguageErrorCodes : uint
    {
        /// <summary>
        /// All engine speed inputs and outputs must be connected to the output 6 in BCI3.
        /// </summary>
        EngineSpeedMustBeConnectedToOutputPin6 = 1u,

        /// <summary>
        /// Vehicle speed outputs must be connected to the output 7 in BCI3.
        /// </summary>
        VehicleSpeedMustBeConnectedToOutputPin7 = 2u,

        /// <summary>
        /// Output 7 in BCI3 must be connected to an vehicle speed or distance counter output.
        /// </summary>
        OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter = 3u,

        /// <summary>
        /// The distance counter output is only allowed to be connected to the output 7.
        /// </summary>
        DistanceCounterMustBeConnectedToOutputPin7 = 4u,

        /// <summary>
        /// Too many configurable signals.
        /// </summary>
        TooManyConfigurableSignals = 5u,
    }
}
