/*
 * Defines the push-pull output pin that must be fed by a speed or distance signal, and checks that
 * link during language validation. The check walks the pin's input connectors in order and stops
 * at the first decisive one. An open connector or an accepted source ends the walk, while a wrong
 * source is flagged on both ends and the walk moves on.
 */
using System.Collections.Generic;

namespace Obvavia.Ecus.Bci1.Outputs
{
    internal class AnyOutputPin7 : Obvavia.LanguageModel.Outputs.OutputPin
    {
        public AnyOutputPin7(string itemName, Obvavia.Graph.PossibleSignalType possibleSignalType, System.Collections.Generic.List<Obvavia.LanguageModel.SignalRepresentation> signalRepresentations, Obvavia.LanguageModel.Outputs.ElectricalCharacteristic electricalCharacteristic) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, new System.Collections.Generic.List<Obvavia.LanguageModel.Outputs.ElectricalCharacteristic> { Obvavia.LanguageModel.Outputs.ElectricalCharacteristic.PushPull })
        {
        }

        protected AnyOutputPin7(Obvavia.LanguageModel.Schema parentSchema, Obvavia.LanguageModel.Outputs.OutputPin itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Obvavia.Graph.Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new AnyOutputPin7(parentSchema, this);
        }

        /// <summary>
        /// Example with connectors A and B: if A comes from EngineSpeed, both sides get an error
        /// and B is examined; if B then comes from VehicleSpeed, the method returns with only A's
        /// errors. With no input connectors nothing is reported.
        /// </summary>
        protected override void CheckSpecialConnectionRules()
        {
            foreach (var inputConnector in InputConnectors)
            {
                // An unconnected connector yields a single error on this pin only, and no later
                // connector is checked.
                if (!inputConnector.IsConnected)
                {
                    AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter, "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                    return;
                }
                
                var connectedTo = FindLanguageItemConnectedToInputConnector(inputConnector);

                // Accepting either source ends the method, so connectors after an accepted one are
                // not examined.
                if (connectedTo is Inputs.VehicleSpeed || connectedTo is Inputs.DistanceCounter)
                {
                    return;
                }

                AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter, "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                // The error is also put on the connector's direct counterpart, so the wrong source
                // shows the problem as well.
                inputConnector.ConnectedTo.AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter, "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
            }
        }
    }
}
