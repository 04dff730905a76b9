/*
 * Defines the pin-6 output item, which keeps its own type when copied into another schema and
 * overrides no connection check, so the pin-6 wiring rule is checked only from the EngineSpeed
 * side.
 */
using System.Collections.Generic;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Outputs;

namespace Obvavia.Ecus.Bci2.Outputs
{
    //Signal OutputPin 6 on any node ...
    internal class AnyOutputPin6 : OutputPin
    {
        /// <summary>
        /// The last base argument is always a one-element list holding HighSide, whatever
        /// characteristic the caller passes.
        /// </summary>
        public AnyOutputPin6(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            ElectricalCharacteristic electricalCharacteristic
            ) : base(itemName, possibleSignalType, signalRepresentations, electricalCharacteristic, new List<ElectricalCharacteristic> { ElectricalCharacteristic.HighSide})
        {
            
        }

        protected AnyOutputPin6(LanguageModel.Schema parentSchema, OutputPin itemToReplicate) : base(parentSchema, itemToReplicate)
        {
        }

        public override Item ReplicateForSchema(LanguageModel.Schema parentSchema)
        {
            // Building through the protected constructor keeps the copy an AnyOutputPin6 rather
            // than a plain OutputPin.
            return new AnyOutputPin6(parentSchema, this);
        }
    }
}
