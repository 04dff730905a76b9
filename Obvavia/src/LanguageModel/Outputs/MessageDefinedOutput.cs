/*
 * Defines an output fed by a message signal. It can be built from a parameter value, whose scaling
 * decides whether the output is digital or analogue, or from an explicit name and digital flag.
 * Both paths add one signal representation carrying the given identifier and one implied input
 * connector, then install NoUpdateStrategy. The replicating constructor copies every property
 * declared here into a new instance for another schema. The hash code combines the signal
 * configuration with the presentation name.
 */
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Ixrano.Message;
using Ixrano.SignalConfiguration;

namespace Obvavia.LanguageModel.Outputs
{
    internal class MessageDefinedOutput : Output, IMessageDefinedInputOutput
    {
        public uint SignalIdentifier { get; }
        public string PresentationName { get; }
        public bool IsDigital { get; private set; }

        public bool IsDefinedFromParameter { get; private set; }
        public SignalConfiguration SignalConfiguration { get; }

        public bool J1939ErrorHandlingEnabled { get; }

        public MessageDefinedOutput(
            string signalName,
            ParameterValue parameter,
            uint cid,
            SignalConfiguration signalConfiguration) : base(signalName, new List<SignalRepresentation>(),
                                                            OutputType.MessageOutput, false)
        {
            this.PresentationName = parameter.Name;
            // This must run before the representation is added below, because it sets IsDigital,
            // which chooses the representation type.
            CreateInputConnectorFromParameter(parameter);
            this.SignalConfiguration = signalConfiguration;
            this.SignalIdentifier = cid;
            // True only when the parameter's scaling exists and its internal constraints are not
            // null.
            this.J1939ErrorHandlingEnabled = (parameter.Scaling?.InternalConstraints != null);

            // This path names the representation after the parameter. The other constructor uses
            // the item's base Name instead.
            SignalRepresentations.Add(
                new SignalRepresentation(parameter.Name, this.SignalIdentifier, 
                    IsDigital ? SignalRepresentationType.Digital : SignalRepresentationType.Analogue));

            this.InputConnectorsUpdateStrategy = new NoUpdateStrategy();
        }

        public MessageDefinedOutput(
            string signalName,
            string name,
            bool isDigital,
            uint cid,
            SignalConfiguration signalConfiguration)
            : base(signalName, new List<SignalRepresentation>(), OutputType.MessageOutput, false)
        {
            this.PresentationName = name;
            // IsDefinedFromParameter is left false on this path.
            this.IsDigital = isDigital;
            this.SignalConfiguration = signalConfiguration;
            this.SignalIdentifier = cid;

            SignalRepresentations.Add(
                new SignalRepresentation(Name, this.SignalIdentifier,
                    IsDigital ? SignalRepresentationType.Digital : SignalRepresentationType.Analogue));

            // Unlike the parameter path, the analogue connector here is added without a unit.
            this.AddInputConnectorInternal(
                IsDigital ? PossibleSignalType.Digital : PossibleSignalType.Analogue,
                ConnectorUsage.Implied);

            this.InputConnectorsUpdateStrategy = new NoUpdateStrategy();
        }

        public MessageDefinedOutput(
            Obvavia.LanguageModel.Schema parentSchema,
            MessageDefinedOutput outputToReplicate) : base(parentSchema, outputToReplicate)
        {
            this.PresentationName = outputToReplicate.PresentationName;
            this.SignalIdentifier = outputToReplicate.SignalIdentifier;
            this.IsDigital = outputToReplicate.IsDigital;
            IsDefinedFromParameter = outputToReplicate.IsDefinedFromParameter;
            this.SignalConfiguration = outputToReplicate.SignalConfiguration;
            this.J1939ErrorHandlingEnabled = outputToReplicate.J1939ErrorHandlingEnabled;
        }

        public override Item ReplicateForSchema(Obvavia.LanguageModel.Schema parentSchema)
        {
            return new MessageDefinedOutput(
                parentSchema,
                this);
        }

        /// <summary>
        /// A Boolean physical type gives a digital connector with no unit. Any other type, such as
        /// a scaled numeric value, gives an analogue connector carrying the scaling's unit. Either
        /// way, the parameter origin is recorded.
        /// </summary>
        private void CreateInputConnectorFromParameter(ParameterValue parameter)
        {
            if (parameter.Scaling.PhysicalDataType == DataType.Boolean)
            {
                AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
                IsDigital = true;
            }
            else
            {
                AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied, parameter.Scaling.Unit);
                IsDigital = false;
            }
            IsDefinedFromParameter = true;
        }
        
        /// <summary>
        /// The multiplication wraps on overflow in the default unchecked context. For example, a
        /// configuration hash of 2 gives 46, and a name hash of 4 then gives 46 XOR 50, which is
        /// 28.
        /// </summary>
        public override int GetHashCode()
        {
           var hashCode = 23 * SignalConfiguration.GetHashCode();
           return hashCode ^ (hashCode + PresentationName.GetHashCode());
        }
    }
}
