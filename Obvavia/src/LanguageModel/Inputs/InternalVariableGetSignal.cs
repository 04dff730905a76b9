using System.Collections.Generic;
using Obvavia.Graph;
using Obvavia.InternalVariables;

namespace Obvavia.LanguageModel.Inputs
{
    internal class InternalVariableGetSignal : Input, IInternalVariableGetSet
    {
        #region IInternalVariableGetSet Implementation

        /// <inheritdoc cref="IInternalVariableGetSet.InternalVariable"/>
        public InternalVariable InternalVariable { get; }

        /// <inheritdoc cref="IInternalVariableGetSet.SignalIdentifier"/>
        public uint SignalIdentifier { get; private set; }

        /// <inheritdoc cref="IInternalVariableGetSet.PresentationName"/>
        public string PresentationName { get; }

        #endregion

        #region Constructor and Replication

        /// <summary>
        /// Initializes a <see cref="InternalVariableGetSignal"/> instance with the supplied <paramref name="signalName"/>
        /// and creates the output pin corresponding to the required CID
        /// </summary>
        /// <param name="signalName">The name of the <see cref="InternalVariableGetSignal"/> object being initialised</param>
        /// <param name="cid">The CID to use in this object</param>
        /// <param name="internalVariable">IV for this Get</param>
        public InternalVariableGetSignal(string signalName, uint cid, InternalVariable internalVariable)
            : base(signalName, new List<SignalRepresentation>(), LanguageModel.InputType.InternalVariableGetSignal)
        {
            InternalVariable = internalVariable;
            PresentationName = internalVariable.PresentationName;
            SignalIdentifier = cid;
            SignalRepresentations.Add(new SignalRepresentation(internalVariable.SignalName, SignalIdentifier, SignalRepresentationType.Digital));

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="InternalVariableGetSignal"/> using the supplied <paramref name="inputToReplicate"/> as a basis.
        /// </summary>
        /// <param name="parentSchema">The <see cref="Schema"/> object to which this <see cref="Input"/> belongs</param>
        /// <param name="inputToReplicate">The instance of <see cref="InternalVariableGetSignal"/> to act as the baiss for this new one being created</param>
        public InternalVariableGetSignal(Schema parentSchema, InternalVariableGetSignal inputToReplicate)
            : base(parentSchema, inputToReplicate)
        {
            PresentationName = inputToReplicate.PresentationName;
            SignalIdentifier = inputToReplicate.SignalIdentifier;
            InternalVariable = inputToReplicate.InternalVariable;
        }

        /// <inheritdoc cref="Item.ReplicateForSchema(Schema)"/>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new InternalVariableGetSignal(parentSchema, this);
        }

        #endregion

    }
}
