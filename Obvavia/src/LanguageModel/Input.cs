using System;
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents an input language item.
    /// </summary>
    internal abstract class Input : InputOutput, IInput
    {
        /// <summary>
        /// The type of the input.
        /// </summary>
        public InputType InputType { get; }

        /// <summary>
        /// Instantiates a new Input.
        /// </summary>
        /// <param name="itemName">The name of this input.</param>
        /// <param name="signalRepresentations"> </param>
        /// <param name="inputType">Type of this input.</param>
        protected Input(string itemName, List<SignalRepresentation> signalRepresentations, InputType inputType) : 
            base(itemName, LanguageItemType.Input, signalRepresentations)
        {
            InputType = inputType;
        }

        /// <summary>
        /// Instantiates a new Input with one output connector.
        /// </summary>
        /// <param name="itemName">The name of this input.</param>
        /// <param name="possibleSignalType">This input's possible siganl type. Applies to the outputconnector.</param>
        /// <param name="signalRepresentations"></param>
        /// <param name="inputType">Type of this input.</param>
        /// <param name="unit">This input's possible unit. Applies to the outputconnector.</param>
        protected Input(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            InputType inputType,
            Ixrano.Units.Unit unit = null) 
            : this(itemName, signalRepresentations, inputType)
        {
            AddOutputConnectorInternal(possibleSignalType, ConnectorUsage.Implied, unit);
        }

        /// <summary>
        /// Constructor to create a new Input object from an existing <see cref="Input"/>.
        /// </summary>
        /// <param name="parentSchema">This schema will be the parent schema of this input.</param>
        /// <param name="inputToReplicate">This input is used as the template to create the new Input.</param>
        protected Input(Schema parentSchema, Input inputToReplicate) : base(parentSchema, inputToReplicate)
        {
            InputType = inputToReplicate.InputType;
        }

        /// <summary>
        /// Verifies rules that all inputs must adhere to.
        /// </summary>
        /// <param name="database">The database.</param>
        /// <returns>Returns true if everything is ok.</returns>
        /// <exception cref="InternalErrorException">Thrown when an internal error occurred in the program.</exception>
        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 0)
            {
                throw new InternalErrorException(
                    "Found input that did not have zero input connectors.");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    "Found input that did not have exactly one output connector.");
            }

            return !HasErrors;
        }
    }
}
