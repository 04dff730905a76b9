using System.Collections.Generic;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Inputs
{
    internal class DigitalInputPin : InputPin, IDigitalInputPin
    {
        #region IDigitalInputPin Implementation

        /// <inheritdoc cref="IDigitalInputPin.SwitchActivation"/>
        public SwitchActivation SwitchActivation { get; set; }

        #endregion

        #region Constructor and Replication

        /// <summary>
        /// Initializes a <see cref="DigitalInputPin"/> instance with the supplied <paramref name="itemName"/>
        /// </summary>
        /// <param name="itemName">The name of the <see cref="DigitalInputPin"/> object being initialised</param>
        /// <param name="switchActivation">Defines when the signal is active</param>
        /// <param name="signalRepresentations">The list of <see cref="SignalRepresentation"/> objects for this <see cref="DigitalInputPin"/></param>
        public DigitalInputPin(string itemName, SwitchActivation switchActivation, List<SignalRepresentation> signalRepresentations)
            : base(itemName, PossibleSignalType.Digital, signalRepresentations)
        {
            SwitchActivation = switchActivation;
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="DigitalInputPin"/> using the supplied <paramref name="itemToReplicate"/> as a basis.
        /// </summary>
        /// <param name="parentSchema">The <see cref="Schema"/> object to which this <see cref="InputPin"/> belongs</param>
        /// <param name="itemToReplicate">The instance of <see cref="DigitalInputPin"/> to act as the baiss for this new one being created</param>
        protected DigitalInputPin(Schema parentSchema, DigitalInputPin itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            SwitchActivation = itemToReplicate.SwitchActivation;
        }

        /// <inheritdoc cref="Item.ReplicateForSchema(Schema)"/>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new DigitalInputPin(parentSchema, this);
        }

        #endregion

    }
}
