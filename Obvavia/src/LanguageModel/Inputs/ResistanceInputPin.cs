using System.Collections.Generic;
using Obvavia.Graph;
using Ixrano.Units;

namespace Obvavia.LanguageModel.Inputs
{
    internal class ResistanceInputPin : AnalogueInputPin, IResistanceInputPin
    {
        #region IResistanceInputPin Implementation

        /// <inheritdoc cref="IResistanceInputPin.ResistanceRange"/>
        public ResistanceRange ResistanceRange { get; set; }

        #endregion

        #region Constructor and Replication

        /// <summary>
        /// Initializes a <see cref="ResistanceInputPin"/> instance with the supplied <paramref name="itemName"/>
        /// </summary>
        /// <param name="itemName">The name of the <see cref="ResistanceInputPin"/> object being initialised</param>
        /// <param name="resistanceRange">The resistance range to use for this pin</param>
        /// <param name="signalRepresentations">The list of <see cref="SignalRepresentation"/> objects for this <see cref="ResistanceInputPin"/></param>
        /// <param name="unit">A <see cref="Unit"/> reference for this pin, left at it's default of null when not needed.</param>
        public ResistanceInputPin(string itemName, ResistanceRange resistanceRange, List<SignalRepresentation> signalRepresentations, Unit unit = null)
            : base(itemName, signalRepresentations, unit)
        {
            ResistanceRange = resistanceRange;
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="ResistanceInputPin"/> using the supplied <paramref name="itemToReplicate"/> as a basis.
        /// </summary>
        /// <param name="parentSchema">The <see cref="Schema"/> object to which this <see cref="InputPin"/> belongs</param>
        /// <param name="itemToReplicate">The instance of <see cref="AnalogueInputPin"/> to act as the baiss for this new one being created</param>
        protected ResistanceInputPin(Schema parentSchema, ResistanceInputPin itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            ResistanceRange = itemToReplicate.ResistanceRange;
        }

        /// <inheritdoc cref="Item.ReplicateForSchema(Schema)"/>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new ResistanceInputPin(parentSchema, this);
        }

        #endregion

    }
}
