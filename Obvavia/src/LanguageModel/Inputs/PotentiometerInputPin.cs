/*
 * Models a potentiometer input pin whose simulated unit is always millivolt from the RalsaviaSI unit
 * system. Callers cannot choose the unit. Copies go through ReplicateForSchema.
 */
using System.Collections.Generic;
using Ixrano.Units.Repository;
using Obvavia.Database;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Inputs
{
    internal class PotentiometerInputPin : InputPin
    {
        /// <summary>
        /// The unit comes from UnitRepository on each construction, not from a parameter.
        /// </summary>
        public PotentiometerInputPin(string itemName, List<SignalRepresentation> signalRepresentations) :
            base(itemName, PossibleSignalType.Potentiometer, signalRepresentations, UnitRepository.GetUnitSystem<RalsaviaSI>().Millivolt)
        { }

        protected PotentiometerInputPin(Schema parentSchema, PotentiometerInputPin itemToReplicate) : base(parentSchema, itemToReplicate) { }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            // The protected constructor lets the base bind the copy to parentSchema.
            return new PotentiometerInputPin(parentSchema, this);
        }
    }
}
