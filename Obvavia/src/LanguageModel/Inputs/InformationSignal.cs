/*
 * Models an information signal input whose signal type is chosen by the caller. Verify runs the
 * base checks first. Only for a signal that InputOutputAnalyzer reports as Instrument does it then
 * require a connection to an output pin. Last it calls CheckSpecialConnectionRules, which derived
 * classes override to add their own wiring rules. All problems are recorded as user errors, never
 * thrown, and the result is true only when no errors were recorded.
 */
using Ixrano.Units;
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Graph;
using Obvavia.Utilities;
using BicDatabase = Obvavia.Database.Database;

namespace Obvavia.LanguageModel.Inputs
{
    /// <summary>
    /// InformationSignal model class.
    /// Represents inputs of the InformationSignal type.
    /// </summary>
    internal class InformationSignal : Input
    {
        #region Constructor

        /// <summary>
        /// Constructor that should be used when making a non-replication copy.
        /// </summary>
        /// <param name="itemName">Name of the new Information Signal.</param>
        /// <param name="possibleSignalType">Possible SignalType of the new Information Signal.</param>
        /// <param name="signalRepresentations">representations of a signals in database.</param>
        /// <param name="unit">Simulated unit value for the new Information Signal.</param>
        public InformationSignal(string itemName, PossibleSignalType possibleSignalType, List<SignalRepresentation> signalRepresentations, Unit unit = null)
            : base(itemName, possibleSignalType, signalRepresentations, InputType.InformationSignal, unit)
        { }

        /// <summary>
        /// Constructor to be used when replicating an InformationSignal
        /// </summary>
        /// <param name="parentSchema">The schema to be assigned as the parent of the new item.</param>
        /// <param name="itemToReplicate">The item to replicate.</param>
        /// <remarks>
        /// Note that this is <see langword="protected"/> since access to the constructor is only
        /// allowed through the <see cref="ReplicateForSchema(Schema)"/> method.
        /// </remarks>
        protected InformationSignal(Schema parentSchema, InformationSignal itemToReplicate)
            : base(parentSchema, itemToReplicate)
        { }

        #endregion

        #region Public methods

        /// <summary>
        /// Using a custom constructor that is guaranteed to produce an exact copy with references
        /// to the new ParentSchema assigned. Do not use <see cref="ICloneable.Clone"/>.
        /// </summary>
        /// <param name="parentSchema">proposed new parent of this one in the clone</param>
        /// <returns>a clone of this LanguageItem with the proper references set</returns>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            // Goes through the protected constructor so the replica belongs to parentSchema.
            return new InformationSignal(parentSchema, this);
        }

        public override bool Verify(BicDatabase database, bool offlineUsage)
        {
            // Runs first so its errors are combined with the ones added below.
            base.Verify(database, offlineUsage);
            // The signal type is resolved through InputOutputAnalyzer rather than taken from the
            // constructor argument.
            if (InputOutputAnalyzer.GetSignalType(this) == SignalType.Instrument)
            {
                VerifyConnectionToOutputPin();
            }

            // Called for every signal type, after the Instrument check, so derived rules always
            // run.
            CheckSpecialConnectionRules();

            // True only when neither the base checks nor the rules here recorded an error.
            return !HasErrors;
        }

        /// <summary>
        /// Derived classes that have further connection requirements can override this method.
        /// </summary>
        protected virtual void CheckSpecialConnectionRules()
        {
            // Does nothing for 'this' base class
        }

        /// <summary>
        /// Walks the output connectors in order and stops at the first one that settles the case.
        /// Example: if connector A goes to a control signal and B is unconnected, A records errors
        /// on both ends, then B records one more and returns. With no output connectors, nothing is
        /// recorded.
        /// </summary>
        private void VerifyConnectionToOutputPin()
        {
            foreach (Connector connector in OutputConnectors)
            {
                if (!connector.IsConnected)
                {
                    // An unconnected connector gives one error and ends the check, so later
                    // connectors are never inspected.
                    AddCommonLanguageError(CommonBicLanguageErrorCodes.AnalogueInformationSignalsMustBeConnectedToOutputPins, "Analogue InformationSignals must be connected to OutputPins.");
                    return;
                }
                else if (FindLanguageItemConnectedToOutputConnector(connector) is IOutput output && output.OutputType == OutputType.OutputPin)
                {
                    // One connector wired to an item of output type OutputPin is enough to stop;
                    // connectors after it are not checked.
                    return;
                }
                else
                {
                    AddCommonLanguageError(CommonBicLanguageErrorCodes.AnalogueInformationSignalsMustBeConnectedToOutputPins, "Analogue InformationSignals must be connected to OutputPins.");
                    // The item at the other end is also marked, so the wrong connection shows on
                    // both sides.
                    connector.ConnectedTo.AddCommonLanguageError(CommonBicLanguageErrorCodes.AnalogueInformationSignalsMustBeConnectedToOutputPins, "Analogue InformationSignals must be connected to OutputPins.");
                }
            }
        }

        #endregion
    }
}
