/*
 * Defines the vehicle-speed input signal, which keeps its type when replicated into another schema
 * and requires its output connectors to lead to AnyOutputPin7. Connectors are walked in order: an
 * unconnected one is reported and ends the walk, one reaching AnyOutputPin7 ends it, and any other
 * target is reported on both ends before the next connector is tried. AnyOutputPin7 checks the
 * same wiring from its side, so a correct link passes both checks, while a link to AnyOutputPin6
 * is reported only here.
 */
using System.Collections.Generic;
using Obvavia.Ecus.Bci2.Outputs;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Inputs;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci2.Inputs
{
    internal class VehicleSpeed: InformationSignal
    {
        public VehicleSpeed(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            Unit unit
            ) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected VehicleSpeed(LanguageModel.Schema parentSchema, InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new VehicleSpeed(parentSchema, this);
        }

        // validation rule #20 - Vehicle_Speed_must_be_connected_to_Output_Pin_7
        protected override void CheckSpecialConnectionRules()
        {
            // Has to be always connected to OutputPin7
            foreach (var c in this.OutputConnectors)
            {
                // An empty OutputConnectors list skips the loop, so no error is added.
                if (!c.IsConnected)
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                         $"BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");
                    // Later connectors are not examined after an open one.
                    return;
                }

                var languageItem = FindLanguageItemConnectedToOutputConnector(c);

                if (languageItem is AnyOutputPin7)
                {
                    // One link to AnyOutputPin7 is enough, and errors added for earlier connectors
                    // stay.
                    return;
                }
                else
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                         $"BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");

                    // Flags the wrong target too; e.g. targets X, AnyOutputPin7 give one error
                    // pair for X.
                    c.ConnectedTo.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.VehicleSpeedMustBeConnectedToOutputPin7,
                             $"BWE-VehicleSpeed must be connected to OutputPin 7 on any node.");
                }
            }
        }
    }
}
