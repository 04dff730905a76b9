using System.Collections.Generic;
using Ixrano.Message;
using Ixrano.Message.Serialization;
using Ixrano.SignalConfiguration;
using Obvavia.Graph;
using Ixrano.Units;

namespace Obvavia.LanguageModel.Inputs
{
    internal class MessageDefinedInput : Input, IMessageDefinedInputOutput
    {
        #region IMessageDefinedInputOutput Implementation

        /// <inheritdoc cref="IMessageDefinedInputOutput.SignalIdentifier"/>
        public uint SignalIdentifier { get; private set; }

        /// <inheritdoc cref="IMessageDefinedInputOutput.PresentationName"/>
        public string PresentationName { get; }

        /// <inheritdoc cref="IMessageDefinedInputOutput.IsDigital"/>
        public bool IsDigital { get; private set; }

        /// <inheritdoc cref="IMessageDefinedInputOutput.IsDefinedFromParameter"/>
        public bool IsDefinedFromParameter { get; private set; }

        /// <inheritdoc cref="IMessageDefinedInputOutput.SignalConfiguration"/>
        public SignalConfiguration SignalConfiguration { get; }

        /// <inheritdoc cref="IMessageDefinedInputOutput.J1939ErrorHandlingEnabled"/>
        public bool J1939ErrorHandlingEnabled { get; }

        #endregion

        #region Constructor and Replication

        /// <summary>
        /// Initializes a <see cref="MessageDefinedInput"/> instance using the supplied <paramref name="signalName"/>
        /// and basing itself on the supplied <paramref name="parameter"/>
        /// </summary>
        /// <param name="signalName">The name of the <see cref="MessageDefinedInput"/> object being initialised</param>
        /// <param name="parameter">The <see cref="ParameterValue"/> describing this signal</param>
        /// <param name="cid">Unique code identifying this signal</param>
        /// <param name="signalConfiguration">The <see cref="SignalConfiguration"/> to use for this input</param>
        public MessageDefinedInput(string signalName, ParameterValue parameter, uint cid, SignalConfiguration signalConfiguration) 
            : base(signalName, new List<SignalRepresentation>(), LanguageModel.InputType.MessageInput)
        {
            PresentationName = parameter.Name;
            CreateOutputConnectorFromParameter(parameter);
            SignalIdentifier = cid;
            SignalConfiguration = signalConfiguration;
            J1939ErrorHandlingEnabled = parameter.Scaling?.InternalConstraints != null;

            SignalRepresentations.Add(new SignalRepresentation(parameter.Name, SignalIdentifier, 
                IsDigital ? SignalRepresentationType.Digital : SignalRepresentationType.Analogue));
        }

        /// <summary>
        /// Initializes a <see cref="MessageDefinedInput"/> instance with the supplied <paramref name="signalName"/>
        /// and explicit values for <paramref name="name"/>, <paramref name="isDigital"/> and <paramref name="cid"/>.
        /// </summary>
        /// <param name="signalName">The name of the <see cref="MessageDefinedInput"/> object being initialised</param>
        /// <param name="name">The value to use for <see cref="IMessageDefinedInputOutput.PresentationName"/></param>
        /// <param name="isDigital">Whether this signal should be digital or analogue</param>
        /// <param name="cid">Unique code identifying this signal</param>
        /// <param name="signalConfiguration">The <see cref="SignalConfiguration"/> to use for this input</param>
        public MessageDefinedInput(string signalName, string name, bool isDigital, ushort cid, SignalConfiguration signalConfiguration)
            : base(signalName, new List<SignalRepresentation>(), LanguageModel.InputType.MessageInput)
        {
            PresentationName = name;
            IsDigital = isDigital;
            SignalIdentifier = cid;
            SignalConfiguration = signalConfiguration;

            SignalRepresentations.Add(new SignalRepresentation(Name, SignalIdentifier,
                IsDigital ? SignalRepresentationType.Digital : SignalRepresentationType.Analogue));

            AddOutputConnectorInternal(IsDigital ? PossibleSignalType.Digital : PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Initializes a new instance of a <see cref="MessageDefinedInput"/> using the supplied <paramref name="inputToReplicate"/> as a basis.
        /// </summary>
        /// <param name="parentSchema">The <see cref="Schema"/> object to which this <see cref="Input"/> belongs</param>
        /// <param name="inputToReplicate">The instance of <see cref="MessageDefinedInput"/> to act as the baiss for this new one being created</param>
        public MessageDefinedInput(Schema parentSchema, MessageDefinedInput inputToReplicate)
            : base(parentSchema, inputToReplicate)
        {
            PresentationName = inputToReplicate.PresentationName;
            SignalIdentifier = inputToReplicate.SignalIdentifier;
            IsDigital = inputToReplicate.IsDigital;
            IsDefinedFromParameter = inputToReplicate.IsDefinedFromParameter;
            SignalConfiguration = inputToReplicate.SignalConfiguration;
            J1939ErrorHandlingEnabled = inputToReplicate.J1939ErrorHandlingEnabled;
        }

        /// <inheritdoc cref="Item.ReplicateForSchema(Schema)"/>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new MessageDefinedInput(parentSchema, this);
        }

        /// <summary>
        /// Initializes a new <see cref="InputPin"/> output connector based on the supplied <paramref name="parameter"/>
        /// </summary>
        /// <param name="parameter">The <see cref="ParameterValue"/> describing this signal</param>
        private void CreateOutputConnectorFromParameter(ParameterValue parameter)
        {
            if (parameter.Scaling.PhysicalDataType == DataType.Boolean)
            {
                AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
                IsDigital = true;
            }
            else
            {
                AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, parameter.Scaling.Unit);
                IsDigital = false;
            }
            IsDefinedFromParameter = true;
        }

        #endregion

        #region Override of Object members for HashSet

        /// <inheritdoc cref="object.GetHashCode"/>
        public override int GetHashCode()
        {
            //If this isn't overriden possible combinations for delegate inputs and delegate outputs
            //for different blocks might result Equal comparer returning true, and creating only one input connector on two blocks

            int hashCode = 23 * SignalConfiguration.GetHashCode();
            return hashCode ^ (hashCode + PresentationName.GetHashCode());
        }

        #endregion

    }
}
