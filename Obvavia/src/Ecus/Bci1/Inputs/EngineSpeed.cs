/*
 * Defines the engine-speed input signal and requires its output to lead to the high-side pin 6
 * type. AnyOutputPin6 adds no matching rule of its own, so this signal is the side that reports a
 * wrong pairing.
 */
namespace Obvavia.Ecus.Bci1.Inputs
{
    internal class EngineSpeed : Obvavia.LanguageModel.Inputs.InformationSignal
    {
        public EngineSpeed(string itemName, Obvavia.Graph.PossibleSignalType possibleSignalType, System.Collections.Generic.List<Obvavia.LanguageModel.SignalRepresentation> signalRepresentations, Ixrano.Units.Unit unit) : base(itemName, possibleSignalType, signalRepresentations, unit)
        {
        }

        protected EngineSpeed(Obvavia.LanguageModel.Schema parentSchema, Obvavia.LanguageModel.Inputs.InformationSignal itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Obvavia.Graph.Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new EngineSpeed(parentSchema, this);
        }

        /// <summary>
        /// Walks the output connectors in order. An open one reports once on this signal and stops,
        /// and a link to AnyOutputPin6 (or a subclass) stops with no error. Any other target flags
        /// both ends before the next connector is checked.
        /// </summary>
        protected override void CheckSpecialConnectionRules()
        {
            foreach (var outputConnector in OutputConnectors)
            {
                if (!outputConnector.IsConnected)
                {
                    AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6, "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                    return;
                }
                
                var connectedItem = FindLanguageItemConnectedToOutputConnector(outputConnector);
                if (connectedItem is Outputs.AnyOutputPin6)
                {
                    return;
                }

                AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6, "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
                // Example: when linked to AnyOutputPin7, this line marks that pin, and the pin's
                // own check also reports, since EngineSpeed is not a source it accepts.
                outputConnector.ConnectedTo.AddBci1LanguageError(Obvavia.Errors.Bci1SpecificLanguageErrorCodes.EngineSpeedMustBeConnectedToOutputPin6, "BWE-EngineSpeed must be connected to OutputPin 6 on any node.");
            }
        }
    }
}
