using Obvavia.Graph;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a Bodywork Interface language operator. 
    /// This can for example be a And, Or or an Add operator.
    /// </summary>
    public interface IOperator : ILanguageItem
    {
        /// <summary>
        /// Retrieves the type of operator that this is.
        /// </summary>
        OperatorType OperatorType { get; }

        /// <summary>
        /// Adds an input connector to this operator.
        /// </summary>
        /// <returns>Returns the newly added input connector. Null if no connector could be added.</returns>
        IConnector AddInputConnector();
        
        /// <summary>
        /// Removes an input connector.
        /// </summary>
        /// <param name="connectorToRemove">The connector that is to be removed from the compilable item.</param>
        bool RemoveInputConnector(IConnector connectorToRemove);

        /// <summary>
        /// Adds an output connector to this operator.
        /// </summary>
        /// <returns>Returns the newly added input connector. Null if no connector could be added.</returns>
        IConnector AddOutputConnector();

        /// <summary>
        /// Removes an output connector.
        /// </summary>
        /// <param name="connectorToRemove">The connector that is to be removed from the compilable item.</param>
        bool RemoveOutputConnector(IConnector connectorToRemove);
    }
}
