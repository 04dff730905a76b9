using System;
using System.Collections.Generic;
using System.Linq;
using Obvavia.Graph;
using Obvavia.Utilities;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents an input or an output in the BIC Language Model.
    /// </summary>
    internal abstract class InputOutput : LanguageItem, IInputOutput
    {
        /// <summary>
        /// Gets all signal representations.
        /// </summary>
        public SignalRepresentation[] AllSignalRepresentations => //NOSONAR
            SignalRepresentations.ToArray();

        ISignalRepresentation[] IInputOutput.AllSignalRepresentations => //NOSONAR
            AllSignalRepresentations.Cast<ISignalRepresentation>().ToArray();

        ISignalRepresentation[] IInputOutput.CurrentSignalRepresentations => //NOSONAR
            CurrentSignalRepresentations.Cast<ISignalRepresentation>().ToArray();

        /// <summary>
        /// Gets all current signal representations.
        /// </summary>
        public SignalRepresentation[] CurrentSignalRepresentations //NOSONAR
        {
            get
            {
                var signalRepresentations = new List<SignalRepresentation>();

                // Order matters here for when the SignalType is PWM. We should only display the current input type for the
                // connected item.
                switch (InputOutputAnalyzer.GetSignalType(this))
                {
                    case SignalType.Digital:
                        signalRepresentations.AddRange(
                            SignalRepresentations.Where(
                                signalRepresentation => new[]
                                {
                                    SignalRepresentationType.Digital
                                }.Contains(
                                    signalRepresentation.Type)));
                        goto case SignalType.Unknown;
                    case SignalType.Instrument:
                        signalRepresentations.AddRange(
                            SignalRepresentations.Where(
                                signalRepresentation => new[]
                                {
                                    SignalRepresentationType.Instrument,
                                    SignalRepresentationType.InstrumentPwmDutyCycle,
                                    SignalRepresentationType.InstrumentPwmFrequency
                                }.Contains(
                                    signalRepresentation.Type)));
                        goto case SignalType.Unknown;
                    case SignalType.Analogue:
                        signalRepresentations.AddRange(
                            SignalRepresentations.Where(
                                signalRepresentation => new[]
                                {
                                    SignalRepresentationType.Analogue,
                                    SignalRepresentationType.AnaloguePwmDutyCycle,
                                    SignalRepresentationType.AnaloguePwmFrequency
                                }.Contains(
                                    signalRepresentation.Type)));
                        goto case SignalType.Unknown;
                    case SignalType.Potentiometer:
                        signalRepresentations.AddRange(
                            SignalRepresentations.Where(
                                signalRepresentation => new[]
                                {
                                    SignalRepresentationType.Potentiometer
                                }.Contains(
                                    signalRepresentation.Type)));
                        goto case SignalType.Unknown;
                    default:
                        throw new ArgumentOutOfRangeException($"Can't get current signal representation for: {Name}, " +
                                                              $"with signal type: {InputOutputAnalyzer.GetSignalType(this)}.");
                    case SignalType.Unknown:
                        return signalRepresentations.ToArray();
                }
            }
        }

        /// <summary>
        /// Checks whether inputoutput supports input which is either analogue or PWM.
        /// </summary>
        /// <returns> True if inputoutput supports both analogue and PWM. </returns>
        public bool HasAnaloguePwmSupport()
        {
            return InputOutputAnalyzer.HasAnaloguePwmSupport(this);
        }

        protected readonly List<SignalRepresentation> SignalRepresentations; //NOSONAR

        /// <summary>
        /// The Guid that this LanguageitemElement belongs to.
        /// </summary>
        public Guid? GroupId { get; internal set; }

        /// <summary>
        /// Constructor of InputOutput. Base class of Inputs and Outputs.
        /// </summary>
        /// <param name="itemName"> The name of the item that is trying to be added.</param>
        /// <param name="itemType">Which type of item.</param>
        /// <param name="signalRepresentations"></param>
        protected InputOutput(
            string itemName,
            LanguageItemType itemType,
            List<SignalRepresentation> signalRepresentations,
            ConnectorUpdateStrategies.IInputConnectorsUpdateStrategy inputConnectorsUpdateStrategy = null,
            ConnectorUpdateStrategies.IOutputConnectorsUpdateStrategy outputConnectorsUpdateStrategy = null)
            : base(itemName, itemType, inputConnectorsUpdateStrategy, outputConnectorsUpdateStrategy)
        {
            SignalRepresentations = new List<SignalRepresentation>(
                signalRepresentations.ToArray());
        }

        /// <summary>
        /// Constructor to create a new InputOutput object from an existing <see cref="InputOutput"/>.
        /// </summary>
        /// <param name="parentSchema">This schema will be the parent schema of this inputoutput.</param>
        /// <param name="itemToReplicate">This inputoutput is used as the template to create the new
        /// InputOutput object.</param>
        protected InputOutput(
            Schema parentSchema,
            InputOutput itemToReplicate) : base(parentSchema, itemToReplicate)
        {
            SignalRepresentations = new List<SignalRepresentation>(itemToReplicate.SignalRepresentations.ToArray());
            GroupId = itemToReplicate.GroupId;
        }
    }
}
