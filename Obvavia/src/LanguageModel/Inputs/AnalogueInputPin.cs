/*
 * Models an analogue input pin. Both constructors simply forward to InputPin: the first fixes the
 * signal type to Analogue and leaves the simulated unit optional, with null by default.
 * ReplicateForSchema is the only way to copy a pin, because the replicating constructor is
 * protected. The connection checks come from InputPin.Verify; under the switch there, an analogue
 * pin with no ControlSignal of the same type records no error.
 */
using System.Collections.Generic;
using Ixrano.Units;
using Obvavia.Database;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Inputs
{
    /// <summary>
    /// AnalogueInputPin model class.
    /// Represents analogue InputPins.
    /// </summary>
    internal class AnalogueInputPin : InputPin
    {
        #region Constructor

        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <param name="itemName"> Name of the new AnalogueInput.</param>
        /// <param name="signalRepresentations">representations of a signals in database.</param>
        /// <param name="unit"> Simulated unit value for the AnalogueInput.</param>
        public AnalogueInputPin(string itemName, List<SignalRepresentation> signalRepresentations, Unit unit = null)
            : base(itemName, PossibleSignalType.Analogue, signalRepresentations, unit)
        { }

        /// <summary>
        /// Constructor to be used when replicating an AnalogueInput.
        /// </summary>
        /// <param name="parentSchema">The schema that will be the parent of this new item.</param>
        /// <param name="itemToReplicate">The item that is being replicated.</param>
        /// <remarks>
        /// Note that this is <see langword="protected"/> since access to this constructor 
        /// must always go through the <see cref="ReplicateForSchema(Schema)"/> method.
        /// </remarks>
        protected AnalogueInputPin(Schema parentSchema, AnalogueInputPin itemToReplicate)
            : base(parentSchema, itemToReplicate)
        { }

        #endregion

        #region Public methods

        /// <summary>
        /// Using a custom constructor that is guaranteed to produce an exact copy with references
        /// to the new ParentSchema assigned. Do not use <see cref="ICloneable.Clone"/>.
        /// </summary>
        /// <param name="parentSchema">The schema of the copied item.</param>
        /// <returns>A copy with the proper references set.</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            // The copy is made through the constructor and not a memberwise clone, so the base can
            // attach the new pin to parentSchema.
            return new AnalogueInputPin(parentSchema, this);
        }

        #endregion
    }
}
