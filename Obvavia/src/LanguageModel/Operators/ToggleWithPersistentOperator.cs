using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Newtonsoft.Json;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// An operator which gives an inverted digital output signal with a  rising edge for each rising edge of the digital input signal. 
    /// The operator takes the state of the previous cycle in consideration. The cycle time is the same as the cycle time of the slot in 
    /// which the operator is running.
    /// </summary>
    internal class ToggleWithPersistentOperator : OperatorWithState, IPersistentOperator
    {
        /// <summary>
        /// A flag indicating whether the output of this operator should be persisted or not.
        /// </summary>
        public bool IsPersistent { get; set; }
        /// <summary>
        /// Initialize a new instance of the ToggleWithPersistent operator with default values.
        /// </summary>
        public ToggleWithPersistentOperator()
            : base("PersistentToggle", OperatorType.ToggleWithPersistent)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected ToggleWithPersistentOperator(Schema parentSchema, ToggleWithPersistentOperator itemToReplicate)
           : base(parentSchema, itemToReplicate)
        {
            IsPersistent = itemToReplicate.IsPersistent; 
        }
        /// <summary>
        /// Replicates the item with a new parent schema.
        /// </summary>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new ToggleWithPersistentOperator(parentSchema, this);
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
            if (InputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found Toggle operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found Toggle operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }
            return !HasErrors;
        }
    }
}
