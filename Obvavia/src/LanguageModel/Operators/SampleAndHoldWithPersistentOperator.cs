using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;
using Newtonsoft.Json;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// Operator that updates its output when it receives a rising edge on its clock connector. The value at the data connector
    /// is transferred to the output connector at that point. In between the rising clock edge updates the output, its value does
    /// not change. Unlike the SampleAndHold operator this includes a persistence so the output value is written to and stored to flash
    /// memory and is retained at power up events.
    /// </summary>
    internal class SampleAndHoldWithPersistentOperator : OperatorWithState, IPersistentOperator
    {
        /// <summary>
        /// A flag indicating whether the output of this operator should be persisted or not.
        /// </summary>
        public bool IsPersistent { get; set; }
        /// <summary>
        /// Initialize a new instance of the SampleAndHoldWithPersistent operator with default values.
        /// </summary>
        public SampleAndHoldWithPersistentOperator()
            : base("PersistentSampleAndHold", OperatorType.SampleAndHoldWithPersistent, inputConnectorsUpdateStrategy: new SampleAndHoldInputStrategy(), 
                outputConnectorsUpdateStrategy: new SampleAndHoldOutputStrategy<SingleUnit>())
        {
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Sample);
            AddInputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Default);
            AddOutputConnectorInternal(PossibleSignalType.Analogue, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected SampleAndHoldWithPersistentOperator(Schema parentSchema, SampleAndHoldWithPersistentOperator itemToReplicate)
           : base(parentSchema, itemToReplicate)
        {
            IsPersistent = itemToReplicate.IsPersistent;
        }

        /// <summary>
        /// Replicates the item with a new parent schema.
        /// </summary>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new SampleAndHoldWithPersistentOperator(parentSchema, this);
        }
        /// <summary>
        /// Verifies the operation by checking that it has the right types of connectors. Checks both the OperatorWithState 
        /// and the Operator class
        /// </summary>
        /// <param name="database">A reference to the RALSAVIA database generated from unit definitions</param>
        /// <param name="offlineUsage">True if the usage is made via the BIC Language Model library.</param>
        /// <exception cref="InternalErrorException">Thrown if the Operator has the wrong number or types of signal connections</exception>
        /// <returns>True if verification succeeds. Otherwise false.</returns>
        public override bool Verify(Database.Database database, bool offlineUsage = false)
        {
            base.Verify(database, offlineUsage);
            if (InputConnectors.Length != 3)
            {
                throw new InternalErrorException(
                    $"Found SampleAndHold operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found SampleAndHold operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }
            return !HasErrors;
        }
    }
}
