/*
 * Holds the logic shared by all input pins: each pin must feed a ControlSignal of its own signal
 * type. Verify runs the base checks, resolves the pin's signal type through InputOutputAnalyzer,
 * and passes it to VerifyConnectionToControlSignal. That method inspects only the first output
 * connector. When the wiring is wrong, it asks TryGetSignalTypeSpecificLanguageError for an error
 * to report. Because that switch knows only Potentiometer, only potentiometer pins get a recorded
 * error. Errors are added both to the pin and, if wired, to the connector at the other end.
 */
using System.Collections.Generic;
using Ixrano.Units;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.Utilities;
using BicDatabase = Obvavia.Database.Database;

namespace Obvavia.LanguageModel.Inputs
{
    /// <summary>
    /// InputPin model class.
    /// Abstract class providing common features for analogue and digital InputPins.
    /// </summary>
    internal abstract class InputPin : Input, IInputPin
    {
        #region constructor

        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <param name="itemName">Name of the new InputPin.</param>
        /// <param name="possibleSignalType">Possible SignalType of the new InputPin.</param>
        /// <param name="signalRepresentations">representations of a signals in database.</param>
        /// <param name="unit">Simulated unit value for the new InputPin.</param>
        public InputPin(string itemName, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, Unit unit = null)
            : base(itemName, possibleSignalType, signalRepresentations, InputType.InputPin, unit)
        { }

        /// <summary>
        /// Constructor to be used when replicating an item.
        /// </summary>
        /// <param name="parentSchema">The schema that the new item is to be part of.</param>
        /// <param name="itemToReplicate">The input item to replicate.</param>
        /// <remarks>
        /// Note that this is <see langword="protected"/> since access to the constructor must go
        /// through the <see cref="ReplicateForSchema(Schema)"/> method.
        /// </remarks>
        protected InputPin(Schema parentSchema, InputPin itemToReplicate)
            : base(parentSchema, itemToReplicate)
        { }

        #endregion

        #region public methods.
        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Runs first so its errors count in the HasErrors result.
            base.Verify(database, offlineUsage);

            // Resolved once here and reused for the comparison with the connected item's type.
            SignalType signalType = InputOutputAnalyzer.GetSignalType(this);

            // InputPin must be connected to ControlSignal of same type.
            VerifyConnectionToControlSignal(signalType);

            // False if the base or the connection check added an error; nothing here throws.
            return !HasErrors;
        }

        #endregion

        #region private methods.

        /// <summary>
        /// Verify that the InputPin is correctly connected to an associated ControlSignal.
        /// </summary>
        private void VerifyConnectionToControlSignal(SignalType signalType)
        {
            // Uses only the first output connector and assumes the pin has at least one.
            Connector connector = OutputConnectors[0];
            // The `as` cast gives null when nothing is found or the item is not an Output, which
            // then counts as wrongly connected.
            Output connectedTo = FindLanguageItemConnectedToOutputConnector(connector) as Output;

            // All three must hold: an Output, of type ControlSignal, with the same signal type.
            // For example, a potentiometer pin feeding a digital ControlSignal fails the third
            // test.
            if (connectedTo != null &&
                connectedTo.OutputType == OutputType.ControlSignal &&
                signalType == InputOutputAnalyzer.GetSignalType(connectedTo))
            {
                // Connected correctly
                return;
            }

            // For a signal type with no entry in the switch, a wrong connection records nothing.
            if (TryGetSignalTypeSpecificLanguageError(signalType, out CommonBicLanguageErrorCodes errorCode, out string message))
            {
                AddCommonLanguageError(errorCode, message);
                // An unconnected pin gets the error only on itself, since there is no other end to
                // mark.
                if (connector.IsConnected)
                {
                    connector.ConnectedTo.AddCommonLanguageError(errorCode, message);
                }
            }
        }

        /// <summary>
        /// Returns true and sets a code and message only for signal types it knows; the out
        /// parameters must still be assigned on the false path.
        /// </summary>
        private static bool TryGetSignalTypeSpecificLanguageError(SignalType signalType, out CommonBicLanguageErrorCodes errorCode, out string message)
        {
            // Gives the outputs neutral values for the default case, where the caller does not use
            // them.
            errorCode = 0;
            message = null;
            switch (signalType)
            {
                case SignalType.Potentiometer:
                    errorCode = CommonBicLanguageErrorCodes.PotentiometerInputPinsMustBeConnectedToPotentiometerControlSignals;
                    // The enum name fills both places, giving "Potentiometer InputPins must be
                    // connected to Potentiometer ControlSignals."
                    message = string.Format("{0} InputPins must be connected to {1} ControlSignals.", signalType, signalType);
                    return true;
                default:
                    // Every other signal type falls through here.
                    return false;
            }
        }

        #endregion
    }
}
