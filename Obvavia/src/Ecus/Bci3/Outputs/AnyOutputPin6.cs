/*
 * Models output pin 6, whose only electrical characteristic switch is HighSide; EngineSpeed's
 * connection check identifies this pin by its type.
 */
using System.Collections.Generic;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.Ecus.Bci3.Outputs
{
    internal class AnyOutputPin6 : OutputPin
    {

        /// <summary>
        /// The switch list is fixed here, whatever characteristic the caller starts with.
        /// </summary>
        public AnyOutputPin6(string itemName, Graph.PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, LanguageModel.Outputs.ElectricalCharacteristic electricalCharacteristic) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, supportedElectricalCharacteristics: new List<LanguageModel.Outputs.ElectricalCharacteristic> { LanguageModel.Outputs.ElectricalCharacteristic.HighSide })
        {
        }

        protected AnyOutputPin6(LanguageModel.Schema parentSchema, LanguageModel.Outputs.OutputPin itemToReplicate) : base(parentSchema, itemToReplicate) { }

        /// <summary>
        /// Replicates through the protected constructor so the copy stays an AnyOutputPin6 and
        /// still matches EngineSpeed's type test.
        /// </summary>
        public override Graph.Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            return new AnyOutputPin6(parentSchema, this);
        }
    }
}
