/*
 * Defines the vehicle-speed input signal and requires its output to reach push-pull pin 7. It
 * follows the same checking pattern as the distance counter, with the same target pin but its own
 * error code.
 */
namespace Obvavia.Ecus.Bci1.Inputs
{
    internal class VehicleSpeed : Obvavia.LanguageModel.Inputs.InformationSignal
    {
        public VehicleSpeed(string itemName, Obvavia.Graph.PossibleSignalType possibleSignalType, System.Collections.Generic.List<Obvavia.LanguageModel.SignalRepresentation> signalRepresentations, Ixrano.Units.Unit unit) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected VehicleSpeed(Obvavia.LanguageModel.Schema parentSchema, Obvavia.LanguageModel.Inputs.InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Obvavia.Graph.Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new VehicleSpeed(parentSchema, this);
        }

        /// <summary>
        /// Example with outputs X linked to AnyOutputPin6 and Y linked to AnyOutputPin7: X flags
        /// this signal and pin 6, then Y is accepted and the method returns. If X were open
        /// instead, a single error is raised and Y is never looked at.
        /// </summary>
        protected override void CheckSpecialConnectionRules()
        {
            foreach (var outputConnector in OutputConnectors)
            {
                if (!outputConnector.IsConnected)
                {
                    AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7, "BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");
                    return;
                }
                
                // The search result decides acceptance, while the second error on a mismatch goes
                // to the connector's direct counterpart.
                var connectedItem = FindLanguageItemConnectedToOutputConnector(outputConnector);
                if (connectedItem is Outputs.AnyOutputPin7)
                {
                    return;
                }

                AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7, "BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");
                outputConnector.ConnectedTo.AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7, "BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");
            }
        }
    }
}
