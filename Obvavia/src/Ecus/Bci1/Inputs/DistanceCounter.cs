/*
 * Defines the distance-counter input signal and the rule that its output must lead to push-pull
 * pin 7. The pin 7 type checks the other direction, so each side enforces its half of the pairing.
 */
namespace Obvavia.Ecus.Bci1.Inputs
{
    internal class DistanceCounter : Obvavia.LanguageModel.Inputs.InformationSignal
    {
        public DistanceCounter(string itemName, Obvavia.Graph.PossibleSignalType possibleSignalType, System.Collections.Generic.List<Obvavia.LanguageModel.SignalRepresentation> signalRepresentations, Ixrano.Units.Unit unit) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected DistanceCounter(Obvavia.LanguageModel.Schema parentSchema, Obvavia.LanguageModel.Inputs.InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Obvavia.Graph.Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new DistanceCounter(parentSchema, this);
        }

        /// <summary>
        /// Output connectors are examined in order. The first unconnected one, or the first one
        /// reaching AnyOutputPin7, ends the check, and each connector reaching anything else flags
        /// both this signal and its counterpart.
        /// </summary>
        protected override void CheckSpecialConnectionRules()
        {
            foreach (var outputConnector in OutputConnectors)
            {
                if (!outputConnector.IsConnected)
                {
                    AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7, "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                    // Later connectors are not checked once an open one is found.
                    return;
                }
                
                var connectedItem = FindLanguageItemConnectedToOutputConnector(outputConnector);
                // The `is` test passes for an AnyOutputPin7 instance or any subclass of it, and
                // rejects every other item type.
                if (connectedItem is Outputs.AnyOutputPin7)
                {
                    return;
                }

                AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7, "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
                outputConnector.ConnectedTo.AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.DistanceCounterMustBeConnectedToOutputPin7, "BWE-DistanceCounter must be connected to OutputPin 7 on any node.");
            }
        }
    }
}
