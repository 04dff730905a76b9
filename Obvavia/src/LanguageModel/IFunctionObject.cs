using Obvavia.Graph;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a functional object.
    /// </summary>
    public interface IFunctionObject : ILanguageItem, IItem
    {
        /// <summary>
        /// Retrieves the type of function object this is.
        /// </summary>
        FunctionObjectType Type { get; }

        /// <summary>
        /// Retrieves the identifier of the functional object.
        /// For IxranoDefined objects the identifier is predefined.
        /// For UserDefined objects the identifier is 0
        /// until the user has set an identifier explicitly.
        /// For placeholder items the identifier is always 0.
        /// </summary>
        ushort Identifier { get; }

        /// <summary>
        /// Retrieves the schema this functional object belongs to.
        /// </summary>
        ISchema Schema { get; }

        /// <summary>
        /// Adds an input connector to this functional object.
        /// </summary>
        /// <returns>Returns the newly added connector. Null if no connector could be added.</returns>
        IConnector AddInputConnector();
        
        /// <summary>
        /// Adds an output connector to this functional object.
        /// </summary>
        /// <returns>Returns the newly added connector. Null if no connector could be added.</returns>
        IConnector AddOutputConnector();

        /// <summary>
        /// Removes an input or an output connector.
        /// </summary>
        /// <param name="connectorToRemove">The connector that is to be removed from the compilable item.</param>
        bool RemoveConnector(IConnector connectorToRemove);
    }
}
