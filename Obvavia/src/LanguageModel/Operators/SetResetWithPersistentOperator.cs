using System.Linq;
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Newtonsoft.Json;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// An operator implementing a set/reset latch. It has two digital inputs, Set and Reset, and a single digital output. 
    /// The output of the operator has the following priority of update:
    /// 1.If Reset is rising, the output is set to False.
    /// 2.If Set is rising, the output is set to True.This also applies when Set and Reset are rising at the same time.
    /// 3.If Set or Reset is constantly True or False. the output is set according to Set, i.e. same value.
    /// The value of the output is maintained inactive during any other event.
    /// The operation also has a persistence function so the value set on its output will be retained in flash memory and thus 
    /// retained also after power cycles.
    /// </summary>
    internal class SetResetWithPersistentOperator : OperatorWithState, IPersistentOperator
    {
        /// <summary>
        /// A flag indicating whether the output of this operator should be persisted or not.
        /// </summary>
        public bool IsPersistent { get; set; }
        /// <summary>
        /// Default constructor
        /// </summary>
        public SetResetWithPersistentOperator()
            : base("PersistentSetReset", OperatorType.SetResetWithPersistent)
        {
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Set);
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Reset);
            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="parentSchema">The schema that will be the parent of this operator's replica</param>
        /// <param name="itemToReplicate">The SetReset Operator to replicate</param>
        protected SetResetWithPersistentOperator(Schema parentSchema, SetResetWithPersistentOperator itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            IsPersistent = itemToReplicate.IsPersistent;
        }

        /// <summary>
        /// Replicates the item with a new parent schema.
        /// </summary>
        /// <param name="parentSchema">The new schema containing this item</param>
        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new SetResetWithPersistentOperator(parentSchema, this);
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
            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException(
                    $"Found SetReset operator that has illegal number of input connectors: {InputConnectors.Length}");
            }
            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException(
                    $"Found SetReset operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }
            return !HasErrors;
        }
    }
}
