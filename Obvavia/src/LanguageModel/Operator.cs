using Obvavia.Database;
using Obvavia.Errors.Exceptions;
using Obvavia.Graph;
using Obvavia.LanguageModel.Operators;
using Obvavia.Utilities;
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Representation of an operator in the language i.e : AND, OR, etc.
    /// </summary>
    internal abstract class Operator : LanguageItem, IOperator
    {
        /// <summary>
        /// The type of the operator.
        /// </summary>
        public OperatorType OperatorType { get; }

        IConnector IOperator.AddInputConnector()
        {
            return AddInputConnector();
        }

        /// <inheritdoc />
        bool IOperator.RemoveInputConnector(IConnector connectorToRemove)
        {
            return RemoveInputConnector((Connector)connectorToRemove);
        }

        IConnector IOperator.AddOutputConnector()
        {
            return this.AddOutputConnector();
        }

        /// <inheritdoc />
        bool IOperator.RemoveOutputConnector(IConnector connectorToRemove)
        {
            return RemoveOutputConnector((Connector)connectorToRemove);
        }

        /// <summary>
        /// Base constructor.
        /// </summary>
        /// <param name="itemName">The name of the operator.</param>
        /// <param name="operatorType">The type of the operator.</param>
        protected Operator(string itemName, OperatorType operatorType,
            ConnectorUpdateStrategies.IInputConnectorsUpdateStrategy
                inputConnectorsUpdateStrategy = null,
            ConnectorUpdateStrategies.IOutputConnectorsUpdateStrategy
                outputConnectorsUpdateStrategy = null)
            : base(
                itemName,
                LanguageItemType.Operator,
                inputConnectorsUpdateStrategy,
                outputConnectorsUpdateStrategy)
        {
            OperatorType = operatorType;
        }

        /// <summary>
        /// Constructor to create a new Operator object from an existing <see cref="Operator"/>.
        /// </summary>
        /// <param name="parentSchema">This schema will be the parent schema of this operator.</param>
        /// <param name="itemToReplicate">This operator is used as the template to create the new operator.</param>
        protected Operator(Schema parentSchema, Operator itemToReplicate) : base(parentSchema, itemToReplicate)
        {
            OperatorType = itemToReplicate.OperatorType;
        }

        /// <summary>
        /// Adds an InputConnector. Uses Connector. Usage is {Internal}. can be overriden
        /// </summary>
        public virtual Connector AddInputConnector()
        {
            return null;
        }

        /// <summary>
        /// Removes an InputConnector. Usage is {Internal} can be overriden
        /// </summary>
        /// <param name="connectorToRemove">The connector to be removed.</param>
        /// <returns>True if successful, else false.</returns>   
        public virtual bool RemoveInputConnector(Connector connectorToRemove)
        {
            return false;
        }

        /// <summary>
        /// Method to add OutputConnector. Usage is {Internal} can be overriden
        /// </summary>
        public virtual Connector AddOutputConnector()
        {
            return null;
        }

        /// <summary>
        /// Method to remove OutputConnector. Usage is {Internal} can be overriden
        /// </summary>
        /// <param name="connectorToRemove">The connector to be removed.</param>
        /// <returns>True if successful, else false.</returns>  
        public virtual bool RemoveOutputConnector(Connector connectorToRemove)
        {
            return false;
        }
    }
}
