/*
 * Defines the distance-counter input signal, which keeps its type when replicated into another
 * schema and overrides the special connection check. The check walks its output connectors in
 * order: an unconnected one is reported and stops the walk, one leading to AnyOutputPin7 is
 * accepted and stops it, and any other target is reported on both ends before the walk continues.
 * AnyOutputPin7 runs the matching check from its side.
 */
using System.Collections.Generic;
using Obvavia.LanguageModel.Inputs;
using Obvavia.LanguageModel;
using Obvavia.Graph;
using Obvavia.Errors;
using Obvavia.Ecus.Bci2.Outputs;
using Ixrano.Units;

namespace Obvavia.Ecus.Bci2.Inputs
{
    internal class DistanceCounter: InformationSignal
    {
        public DistanceCounter(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            Unit unit
            ) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected DistanceCounter(LanguageModel.Schema parentSchema, InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new DistanceCounter(parentSchema, this);
        }
        // validation rule #18 - Distance_Counter_must_be_connected_to_Output_Pin_7
        protected override void CheckSpecialConnectionRules()
        {
            // Has to be always connected to OutputPin7
            foreach (var c in this.OutputConnectors)
            {
                // An empty OutputConnectors list skips the loop, so no error is added.
                if (!c.IsConnected)
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                         $"BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                    // Stopping here leaves later connectors unchecked.
                    return;
                }

                // The type test uses the item found from c, while the second error below goes to
                // c.ConnectedTo.
                var languageItem = FindLanguageItemConnectedToOutputConnector(c);

                if (languageItem is AnyOutputPin7)
                {
                    return;
                }
                else
                {
                    this.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                         $"BWE-DistanceCounter must be connected to OutputPin 7 on any node.");

                    // Flags the wrong target too, then continues; e.g. targets X then
                    // AnyOutputPin7 give one error pair for X, after which the check stops.
                    c.ConnectedTo.AddBci2LanguageError(Bci2SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7,
                             $"BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                }
            }
        }
    }
}
