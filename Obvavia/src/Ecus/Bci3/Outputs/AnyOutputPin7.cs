/*
 * Models output pin 7, whose only electrical characteristic switch is PushPull, and adds a
 * connection rule: its input must come from a VehicleSpeed or DistanceCounter signal.
 * DistanceCounter runs the mirror check from its own side, so a wrong link can be flagged from
 * both ends.
 */
using System.Collections.Generic;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.Ecus.Bci3.Outputs
{
    internal class AnyOutputPin7 : OutputPin
    {

        public AnyOutputPin7(string itemName, Graph.PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, LanguageModel.Outputs.ElectricalCharacteristic electricalCharacteristic) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, supportedElectricalCharacteristics: new List<LanguageModel.Outputs.ElectricalCharacteristic> { LanguageModel.Outputs.ElectricalCharacteristic.PushPull })
        {
        }

        protected AnyOutputPin7(LanguageModel.Schema parentSchema, LanguageModel.Outputs.OutputPin itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// Keeps the concrete type in the replica so DistanceCounter's type test still recognises
        /// it.
        /// </summary>
        public override Graph.Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new AnyOutputPin7(parentSchema, this);
        }

        protected override void CheckSpecialConnectionRules()
        {
            // Only the first connector decides the outcome unless it is wired to a wrong item;
            // with no input connectors nothing is reported.
            foreach (Connector c in InputConnectors)
            {
                if (!c.IsConnected)
                {
                    AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                        "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                    return;
                }
                LanguageModel.LanguageItem? ic = FindLanguageItemConnectedToInputConnector(c);
                if (ic is Inputs.VehicleSpeed || ic is Inputs.DistanceCounter)
                {
                    return;
                }
                // A wrong source is flagged on this pin and on the item at the other end, then the
                // loop moves on to the next connector.
                AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                    "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                c.ConnectedTo!.AddBci3LanguageError(Bci3SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                    "Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
            }
            return;
        }
    }
}
