using System;
using System.Collections.Generic;
using Obvavia.Database;
using Obvavia.Errors;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents an output language item.
    /// </summary>
    internal abstract class Output : InputOutput, IOutput
    {
        /// <summary>
        /// The type of the output.
        /// </summary>
        public OutputType OutputType { get; }

        /// <summary>
        /// Whether multiple-use is allowed on this output
        /// </summary>
        public bool MultipleUseAllowed { get; }

        /// <summary>
        /// <para>
        /// True means more than one pin on this output component is allowed to be used at the same time.
        /// False means this output still requires only one pin to be used, even though the output component might
        /// have multiple functions and/or types if this property is set to true.
        /// </para>
        /// <para>
        /// Example 1: The component has multiple functions, i.e. is an InverseOutput or an InverseFunctionOutput:
        /// If this property = false, only either Output or InverseOutput can be used at the same time for this component.
        /// If this property = true, both Output and InverseOutput can be used at the same time for this component.
        /// </para>
        /// <para>
        /// Example 2: The component has multiple types, i.e. is a HBridge or a Function:
        /// If this property = false, only either HBridge pin or Function pin can be used at the same time for this component.
        /// If this property = true, both HBridge and Function pins can be used at the same time for this component.
        /// </para>
        /// </summary>
        protected bool MultiplePinsAllowed { get; set; }

        /// <summary>
        /// Constructor of Output
        /// </summary>
        protected Output(
            string itemName,
            List<SignalRepresentation> signalRepresentations,
            OutputType outputType,
            bool multipleUseAllowed = false) : base(
                    itemName,
                    LanguageItemType.Output,
                    signalRepresentations,
                    new AssumePossibleProperties())
        {
            OutputType = outputType;
            MultipleUseAllowed = multipleUseAllowed;
        }


        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="itemName">The name of the item that is trying to be added.</param>
        /// <param name="possibleSignalType">The possible SignalType.</param>
        /// <param name="signalRepresentations"></param>
        /// <param name="outputType">The type of the output.</param>
        /// <param name="unit">The unit of the output.</param>
        protected Output(
            string itemName,
            PossibleSignalType possibleSignalType,
            List<SignalRepresentation> signalRepresentations,
            OutputType outputType,
            bool multipleUseAllowed = false,
            Ixrano.Units.Unit unit = null) : this(itemName, signalRepresentations, outputType, multipleUseAllowed)
        {
            AddInputConnectorInternal(possibleSignalType, ConnectorUsage.Implied, unit);
        }

        /// <summary>
        /// Constructor to create a new Output object from an existing <see cref="Output"/>.
        /// </summary>
        /// <param name="parentSchema">This schema will be the parent schema of this output.</param>
        /// <param name="itemToReplicate">This output is used as the template to create the new Output.</param>
        protected Output(Schema parentSchema, Output itemToReplicate) : base(
                    parentSchema,
                    itemToReplicate)
        {
            OutputType = itemToReplicate.OutputType;
            MultipleUseAllowed = itemToReplicate.MultipleUseAllowed;
        }

        /// <summary>
        /// Verifies rules that all outputs must adhere to.
        /// </summary>
        /// <param name="database">Dataabase to check availability.</param>
        /// <param name="offlineUsage">Whether to ignore availability info from the database.</param>
        /// <returns>Returns true if everything is ok.</returns>
        /// <exception cref="InternalErrorException">Thrown when an internal error occurred in the program.</exception>
        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            base.Verify(database, offlineUsage);

            if (OutputConnectors.Length != 0)
            {
                throw new InternalErrorException(
                    "Found output that did not have zero output connectors.");
            }

            if (!MultiplePinsAllowed && (InputConnectors.Length != 1))
            {
                throw new InternalErrorException(
                    "Found output that did not have exactly one input connector.");
            }

            if (MultipleUseAllowed)
            {
                var bicLanguageGitVersion = new Version(database.BicLanguageVersion);
                var multipleUseOutputsSupportVersion = new Version("1.1.0.0");

                if (bicLanguageGitVersion < multipleUseOutputsSupportVersion) {
                    AddCommonLanguageError(
                        CommonBicLanguageErrorCodes.MultipleUseOutputsNotAvailableInCurrentBicLanguageVersion,
                        $"Multiple-use outputs are not supported in the current BIC-language version {bicLanguageGitVersion}. " +
                        $"First available in {multipleUseOutputsSupportVersion}");
                }
            }

            return !HasErrors;
        }
    }
}
