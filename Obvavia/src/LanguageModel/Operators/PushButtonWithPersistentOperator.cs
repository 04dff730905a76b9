/*
 * Defines a digital operator with two inputs, one output and a persistence flag, built on the
 * state-carrying base. The constructor creates its three connectors. ReplicateForSchema builds a
 * copy for another schema through the replicating constructor, which also copies IsPersistent.
 * Verify runs the base checks and then enforces those connector counts.
 */
using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Operators
{
    /// <summary>
    /// Generic push state operator
    /// </summary>
    class PushButtonWithPersistentOperator : OperatorWithState, IPersistentOperator
    {
        public bool IsPersistent { get; set; }

        public PushButtonWithPersistentOperator()
            : base("PersistentPushButtonToggle", OperatorType.PushButtonWithPersistent)
        {
            //Default configuration for this node
            //Two input digital connectors and one output digital
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
            // The two inputs are added with identical settings, and Verify later requires exactly
            // two of them.
            AddInputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);

            AddOutputConnectorInternal(PossibleSignalType.Digital, ConnectorUsage.Implied);
        }

        #pragma warning disable IDE0051 // Remove unused private members
        public PushButtonWithPersistentOperator(Schema parentSchema, PushButtonWithPersistentOperator itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            IsPersistent = itemToReplicate.IsPersistent;
        }
        #pragma warning restore IDE0051 // Remove unused private members

        /// <summary>
        /// MemberwiseClone copies fields only, so the clone shares every referenced object with
        /// this instance; being declared new, it is reached only through this type.
        /// </summary>
        public new PushButtonWithPersistentOperator ShallowClone()
        {
            return (PushButtonWithPersistentOperator)MemberwiseClone();
        }

        public override Item ReplicateForSchema(Schema parentSchema)
        {
            return new PushButtonWithPersistentOperator(parentSchema, this);
        }

        public override bool Verify(Database.Database database, bool offlineUsage)
        {
            // The base result is ignored here, but errors it records still show up in HasErrors at
            // the end.
            base.Verify(database, offlineUsage);

            if (InputConnectors.Length != 2)
            {
                throw new InternalErrorException($"Found Pushbutton operator that has illegal number of input connectors: {InputConnectors.Length}");
            }

            if (OutputConnectors.Length != 1)
            {
                throw new InternalErrorException($"Found Pushbutton operator that has illegal number of output connectors: {OutputConnectors.Length}");
            }


            return !HasErrors;
        }
    }
}
