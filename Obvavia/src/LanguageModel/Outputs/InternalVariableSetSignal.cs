/*
 * Defines an output that stands for setting an internal variable. It holds one digital signal
 * representation and one implied digital input connector, and it is copied into another schema
 * through its replicating constructor.
 */
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.InternalVariables;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Outputs
{
    internal class InternalVariableSetSignal : Output, IInternalVariableGetSet
    {
        public uint SignalIdentifier { get; }
        public string PresentationName { get; }
        public InternalVariable InternalVariable { get; }

        public InternalVariableSetSignal(
            string signalName,
            uint cid,
            InternalVariable internalVariable)
            : base(signalName, new List<SignalRepresentation>(), OutputType.InternalVariableSetSignal, false)
        {
            // The presentation name comes from the internal variable, not from signalName.
            // signalName is only passed on to the base class.
            PresentationName = internalVariable.PresentationName;
            InternalVariable = internalVariable;
            SignalIdentifier = cid;

            // The base class was given an empty list, so this is the only representation added
            // here. It uses the variable's own signal name, with cid as its identifier.
            SignalRepresentations.Add(
                new SignalRepresentation(internalVariable.SignalName,
                                         SignalIdentifier,
                                         SignalRepresentationType.Digital));

            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);

            // The strategy is set only after the single connector has been added.
            InputConnectorsUpdateStrategy = new NoUpdateStrategy();
        }

        /// <summary>
        /// The base constructor receives the original. This constructor copies just the three
        /// properties declared in this class.
        /// </summary>
        public InternalVariableSetSignal(Obvavia.LanguageModel.Schema parentSchema, InternalVariableSetSignal outputToReplicate)
            : base(parentSchema, outputToReplicate)
        {
            PresentationName = outputToReplicate.PresentationName;
            SignalIdentifier = outputToReplicate.SignalIdentifier;
            InternalVariable = outputToReplicate.InternalVariable;
        }

        public override Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new InternalVariableSetSignal(
                parentSchema,
                this);
        }
    }
}
