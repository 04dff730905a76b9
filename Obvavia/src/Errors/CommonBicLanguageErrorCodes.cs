using System;

namespace Obvavia.Errors
{
    /// <summary>
    /// Language errors that are general for all ECUs.
    /// Remember to change the JSON definitions when extending these error codes.
    /// </summary>
    [Serializable]
    public enum CommonBicLanguageErrorCodes : uint
    {
        /// <summary>
        /// All connectors aren't connected.
        /// </summary>
        AllConnectorsAreNotConnected = 1u,

        /// <summary>
        /// The object is part of a loop.
        /// </summary>
        ObjectIsPartOfLoop = 2u,

        /// <summary>
        /// The input is unknown.
        /// </summary>
        InputIsUnknown = 3u,

        /// <summary>
        /// The output is unknown.
        /// </summary>
        OutputIsUnknown = 4u,

        /// <summary>
        /// The input is not available in the current ECU and BIC language version.
        /// </summary>
        InputIsNotAvailable = 5u,

        /// <summary>
        /// The output is not available in the current ECU and BIC language version.
        /// </summary>
        OutputIsNotAvailable = 6u,

        /// <summary>
        /// The operator is not available in the current BCI language version.
        /// </summary>
        OperatorIsNotAvailableInCurrentBicLanguageVersion = 7u,

        /// <summary>
        /// It is not allowed to connect objects of different signal types.
        /// </summary>
        ItemsOfDifferentSignalTypesConnected = 8u,

        /// <summary>
        /// An output object cannot be used more than once.
        /// </summary>
        OutputUsedMoreThanOnce = 9u,

        /// <summary>
        /// The wrong electrical characteristics were found for an output pin.
        /// </summary>
        WrongElectricalCharacteristicForOutputPin = 10u,

        /// <summary>
        /// Analogue information signals must be connected to output pins.
        /// </summary>
        AnalogueInformationSignalsMustBeConnectedToOutputPins = 11u,

        /// <summary>
        /// Potentiometer input pins must be connected to potentiometer control signals.
        /// </summary>
        PotentiometerInputPinsMustBeConnectedToPotentiometerControlSignals = 12u,

        /// <summary>
        /// Potentiometer control signals must be connected to potentiometer input pins.
        /// </summary>
        PotentiometerControlSignalsMustBeConnectedToPotentiometerInputPins = 13u,

        /// <summary>
        /// An item has not been configured.
        /// </summary>
        ItemIsPlaceholder = 14u,

        /// <summary>
        /// The operator is not available in the current ECU configuration.
        /// </summary>
        OperatorIsNotAvailableInCurrentEcuConfiguration = 15u,

        /// <summary>
        /// A multiple use output cannot be used more than once per schema.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        MultipleUseOutputUsedMoreThanOnceInOneSchema = 16u,

        /// <summary>
        /// Multiple use outputs are not available in the current BCI language version.
        /// </summary>
        MultipleUseOutputsNotAvailableInCurrentBicLanguageVersion = 17u,

        /// <summary>
        /// An operator has the same id as another operator.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        OperatorHasSameIdAsAnotherOperator = 18u,

        /// <summary>
        /// Constants are not available in the current BCI language version.
        /// </summary>
        ConstantsAreNotAvailableInCurrentBicLanguageVersion = 19u,

        /// <summary>
        /// It is not allowed to connect objects with different units.
        /// </summary>
        ItemsOfDifferentUnitsConnected = 20u,

        /// <summary>
        /// A connector has no unit set.
        /// </summary>
        ConnectorUnitIsNotSet = 21u,

        /// <summary>
        /// A stepwise linear conversion operator has not line segments.
        /// </summary>
        StepwiseLinearConversionOperatorMinimumNumberOfDataPointsNotSet = 22u,

        /// <summary>
        /// A stepwise linear conversion has too many data points.
        /// </summary>
        StepwiseLinearConversionOperatorMaximumNumberOfDataPointsExceeded = 23u,

        /// <summary>
        /// A stepwise linear conversion operator has multiple data points for a x value.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        StepwiseLinearConversionOperatorMultipleDataPointsForSameXValue = 24u,

        /// <summary>
        /// A stepwise linear conversion operator has data points that are not monotonically increasing.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        StepwiseLinearConversionOperatorDataPointsNotMonotonicallyIncreasing = 25u,

        /// <summary>
        /// A physical unit for a scale zero offset cannot be Fahrenheit or Celsius.
        /// </summary>
        ConnectorUnitOffsetCannotBeNonZero = 26u,

        /// <summary>
        /// The number of segments in the switch operator cannot be different from the number of inputs.
        /// </summary>
        SwitchOperatorNumberOfDataPointsNotEqualToInputs = 27u,

        /// <summary>
        /// A switch operation has multiple data points for a x value.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        SwitchOperatorMultipleDataPointsForSameValue = 28u,

        /// <summary>
        /// A pulse operator is required to be connected to a constant on the RIGHT side.
        /// </summary>
        PulseOperatorNotConnectedToConstant = 29u,

        /// <summary>
        /// The connected constant to pulse has has invalid value.
        /// </summary>
        TheConnectedConstantToPulseHasInvalidValue = 30u,

        /// <summary>
        /// BIC program memory full.
        /// </summary>
        BicProgramMemoryFull = 31u,

        /// <summary>
        /// Signal configuration memory full.
        /// </summary>
        SignalConfigurationMemoryFull = 32u,

        /// <summary>
        /// Connected signal configurations are not supported.
        /// </summary>
        ConnectedSignalConfigurationsNotSupported = 33u,

        /// <summary>
        /// Extern can signal configurations not supported.
        /// </summary>
        ExternCanSignalConfigurationsNotSupported = 34u,

        /// <summary>
        /// Too many signal configurations.
        /// </summary>
        TooManySignalConfigurations = 35u,

        /// <summary>
        /// A stepwise linear conversion operator has multiple scaled data points for a x value.
        /// Even if the user has encountered this error code, we still need to list
        /// it here in the documentation for completeness.
        /// </summary>
        StepwiseLinearConversionOperatorMultipleScaledDataPointsForSameXValue = 36u,

        /// <summary>
        /// The message has a physical IO with same physical address defined twice.
        /// </summary>
        PhysicalIOUsedMoreThanOnce = 37u,

        /// <summary>
        /// Analog resitance measurement can only be set at collected signal.
        /// </summary>
        DifferentResistanceMeasurement = 38u,

        /// <summary>
        /// Internal variable get and another object is not allowed to be connected to each other directly.
        /// </summary>
        InternalVariableGetConnectionError = 39u,

        /// <summary>
        /// Internal variable get item in schema is missing.
        /// </summary>
        InternalVariableGetItemMissingError = 40u,

        /// <summary>
        /// Internal variable set item is missing.
        /// </summary>
        InternalVariableSetItemMissingError = 41u,

        /// <summary>
        /// Internal variables memory full for this configuration.
        /// </summary>
        InternalVariableMemoryFull = 42u,
    }
}
