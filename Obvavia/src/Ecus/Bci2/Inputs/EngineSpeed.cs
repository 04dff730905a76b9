/*
 * Defines the engine-speed input signal, which keeps its type when replicated into another schema
 * and requires its output connectors to lead to AnyOutputPin6. The connectors are walked in order:
 * an unconnected one is reported and ends the walk, one reaching AnyOutputPin6 ends it with no
 * further error, and any other target is reported on this item and the target before the next
 * connector is tried. AnyOutputPin6 has no check of its own, so this rule is enforced from this
 * side only.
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
    internal class EngineSpeed: InformationSignal
    {
        
        public EngineSpeed(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            Unit unit
            ) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected EngineSpeed(LanguageModel.Schema parentSchema, InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new EngineSpeed(parentSchema, this);
        }

        // validation rule #19 - Engine_Speed_must_be_connected_to_Output_Pin_6
        protected override void CheckSpecialConnectionRules()
        {
            // Has to be always connected to OutputPin6
            foreach (var c in this.OutputConnectors)
            {
                // An empty OutputConnectors list skips the loop, so no error is added.
                if (!c.IsConnected)
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                         $"BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                    // Later connectors are not examined after an open one.
                    return;
                }

                var languageItem = FindLanguageItemConnectedToOutputConnector(c);

                if(languageItem is AnyOutputPin6)
                {
                    // Errors added for earlier connectors stay.
                    return;
                }
                else
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                         $"BWE-EngineSpeed must be connected to OutputPin 6 on any node.");

                    // Flags the wrong target as well, so both ends show the error.
                    c.ConnectedTo.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6,
                             $"BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                }
            }
        }
    }
}
