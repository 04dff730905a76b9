/*
 * Defines an output pin type whose only allowed electrical characteristic is high-side, and lets
 * an existing pin be copied into another schema. It overrides no connection check of its own.
 */
namespace Obvavia.Ecus.Bci1.Outputs
{
    internal class AnyOutputPin6 : Obvavia.LanguageModel.Outputs.OutputPin
    {
        public AnyOutputPin6(string itemName, Obvavia.Graph.PossibleSignalType possibleSignalType, System.Collections.Generic.List<Obvavia.LanguageModel.SignalRepresentation> signalRepresentations, Obvavia.LanguageModel.Outputs.ElectricalCharacteristic electricalCharacteristic) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, new System.Collections.Generic.List<Obvavia.LanguageModel.Outputs.ElectricalCharacteristic> { Obvavia.LanguageModel.Outputs.ElectricalCharacteristic.HighSide })
        {
        }

        protected AnyOutputPin6(Obvavia.LanguageModel.Schema parentSchema, Obvavia.LanguageModel.Outputs.OutputPin itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        /// <summary>
        /// Each copy keeps this concrete type, so type tests such as the engine-speed check still
        /// recognise pin 6 after replication.
        /// </summary>
        public override Obvavia.Graph.Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new AnyOutputPin6(parentSchema, this);
        }
    }
}
