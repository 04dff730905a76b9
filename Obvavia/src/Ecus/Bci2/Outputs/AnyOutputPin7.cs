/*
 * Defines the pin-7 output item, which fixes PushPull as its single extra characteristic, keeps
 * its type when replicated into another schema, and overrides the special connection check. That
 * check walks the pin's input connectors in order and stops at the first one that is unconnected,
 * which is reported, or fed by VehicleSpeed or DistanceCounter, which is accepted.
 */
using System.Collections.Generic;
using Obvavia.Errors;
using Obvavia.Ecus.Bci2.Inputs;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci2.Outputs
{
    // Signal OutputPin 7 on any node...
    internal class AnyOutputPin7 : OutputPin
    {
        public AnyOutputPin7(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            ElectricalCharacteristic electricalCharacteristic
            ) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, new List<ElectricalCharacteristic> { ElectricalCharacteristic.PushPull})
        {
        }

        protected AnyOutputPin7(LanguageModel.Schema parentSchema, OutputPin itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new AnyOutputPin7(parentSchema, this);
        }

        // validation rule #17 - Output_pin_7_signal
        protected override void CheckSpecialConnectionRules()
        {
            // Has to be either VehicleSpeed or BWE-DistanceCounter
            foreach (var c in this.InputConnectors)
            {
                // An empty InputConnectors list skips the loop, so no error is added.
                if (!c.IsConnected)
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                         $"Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                    // Returning here leaves later connectors unchecked, so an open first connector
                    // gives one error even if the others are wired.
                    return;
                }

                var connectedItem = FindLanguageItemConnectedToInputConnector(c);

                if (connectedItem is VehicleSpeed || connectedItem is DistanceCounter)
                {
                    // One acceptable source ends the check, and errors already added for earlier
                    // connectors stay.
                    return;
                }
                else
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                         $"Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                    // Also records the error on c.ConnectedTo, then moves to the next connector;
                    // e.g. connectors fed by A, VehicleSpeed and B give errors for A only.
                    c.ConnectedTo.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.OutputPin7MustBeConnectedToVehicleSpeedOrDistanceCounter,
                         $"Signal OutputPin 7 on any node must be connected to the VehicleSpeed or DistanceCounter signal.");
                }
            }
        }
    }
}
