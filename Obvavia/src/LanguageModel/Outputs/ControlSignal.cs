/*
 * Checks a control signal output when the model is verified. After the base checks, it looks up
 * the item on its first input connector. Unless that item is an input pin with the same signal
 * type, it adds an error for the signal type to itself and to the connected item. Only
 * potentiometer signals produce such an error.
 */
using System.Collections.Generic;

using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Obvavia.Utilities;

using Ixrano.Units;

namespace Obvavia.LanguageModel.Outputs
{
    /// <summary>
    /// The element that represent control signals, a output connected to several inputs but not the other way around
    /// </summary>
    internal class ControlSignal : Output
    {
        public ControlSignal(string itemName, PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations, bool multipleUseAllowed = false, Unit unit = null)
            : base(itemName, possibleSignalType, signalRepresentations, OutputType.ControlSignal,
                  multipleUseAllowed, unit)
        {
            // Only this constructor assigns the strategy; the replicating constructor leaves it to
            // the base.
            InputConnectorsUpdateStrategy = new NoUpdateStrategy();
        }
        
        protected ControlSignal(Schema parentSchema, ControlSignal itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new ControlSignal(parentSchema, this);
        }

        public override bool Verify(Obvavia.Database.Database database, bool offlineUsage)
        {
            // The base result is discarded; the outcome comes from HasErrors after this class adds
            // its own errors, so base errors still count.
            base.Verify(database, offlineUsage);

            SignalType signalType = InputOutputAnalyzer.GetSignalType(this);
            VerifyConnectionToInputPin(signalType);

            // Warnings do not influence VerifyResult
            return !HasErrors;
        }

        private void VerifyConnectionToInputPin(SignalType signalType)
        {
            // Assumes at least one input connector: only the first is checked, and an empty list
            // would throw.
            Connector connector = InputConnectors[0];
            // The cast yields null when nothing is connected or the item is not an Input, which
            // falls through to the error check.
            Input connectedInput = FindLanguageItemConnectedToInputConnector(connector) as Input;

            // If control signal is connected to input pin with same signal type as this ControlSignal,
            // no error should be reported
            if (connectedInput != null
                && connectedInput.InputType == InputType.InputPin
                && signalType == InputOutputAnalyzer.GetSignalType(connectedInput))
            {
                return;
            }

            // Signal types with no specific rule, meaning anything but Potentiometer, end here
            // without an error.
            if (!TryGetSignalTypeSpecificLanguageError(signalType,
                    out CommonBicLanguageErrorCodes errorCode, out string message))
            {
                return;
            }

            AddCommonLanguageError(errorCode, message);
            // The error is repeated on the connected item so both ends show it; e.g. a
            // Potentiometer signal wired to an input that is not a pin marks both, while an
            // unconnected one marks only itself.
            if (connector.IsConnected)
            {
                connector.ConnectedTo.AddCommonLanguageError(errorCode, message);
            }
        }

        private static bool TryGetSignalTypeSpecificLanguageError(SignalType signalType,
            out CommonBicLanguageErrorCodes errorCode, out string message)
        {
            // Out parameters must be assigned on every path, so defaults are set before the false
            // return.
            errorCode = default(CommonBicLanguageErrorCodes);
            message = null;

            if (signalType == SignalType.Potentiometer)
            {
                errorCode = CommonBicLanguageErrorCodes.PotentiometerControlSignalsMustBeConnectedToPotentiometerInputPins;
                message = $"{signalType} ControlSignals must be connected to {signalType} InputPins.";
                return true;
            }

            return false;
        }
    }
}
