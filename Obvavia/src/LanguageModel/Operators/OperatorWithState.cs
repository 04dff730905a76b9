/*
 * Abstract operator base that adds one settable byte Id to Operator. Its two building constructors
 * only forward to the base and leave Id at zero until a caller assigns it. The replicating
 * constructor copies Id from the source item, so a copy made for another schema keeps the same
 * value.
 */
using Obvavia.Database;
using Obvavia.Graph;
using Obvavia.LanguageModel.ConnectorUpdateStrategies;

namespace Obvavia.LanguageModel.Operators
{
    internal abstract class OperatorWithState : Operator, IOperatorWithState
    {
        #region IOperatorWithState Members

        /// <summary>
        /// Gets or sets the finite state machine id
        /// </summary>
        public byte Id { get; set; }

        #endregion

        protected OperatorWithState(string itemName, OperatorType operatorType)
            : base(itemName, operatorType)
        {
        }

        protected OperatorWithState(string itemName, OperatorType operatorType, IInputConnectorsUpdateStrategy inputConnectorsUpdateStrategy, IOutputConnectorsUpdateStrategy outputConnectorsUpdateStrategy)
            : base(itemName, operatorType, inputConnectorsUpdateStrategy, outputConnectorsUpdateStrategy)
        {
        }

        #pragma warning disable IDE0051 // Remove unused private members
        protected OperatorWithState(Schema parentSchema, OperatorWithState itemToReplicate)
            : base(parentSchema, itemToReplicate)
        {
            // Id is set after the base replication has run and is the only state this class adds
            // to the copy.
            Id = itemToReplicate.Id;
        }
        #pragma warning restore IDE0051 // Remove unused private members
    }
}
