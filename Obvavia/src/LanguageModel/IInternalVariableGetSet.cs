using Obvavia.InternalVariables;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// IInputOutput in InternalVariable Get/Set are virtual connections to another BIC program.
    /// Therefore it is not allowed connect get/set to each other.
    /// </summary>
    public interface IInternalVariableGetSet : IInputOutput
    {
        /// <summary>
        /// Retrieves what identifier the <see cref="InternalVariables"/>  has.
        /// </summary>
        uint SignalIdentifier { get; }

        /// <summary>
        /// Retrieves the name that the customer sees in the program.
        /// In regards to features this is the presentation name configured by the user.
        /// </summary>
        string PresentationName { get; }

        /// <summary>
        /// Retrieves the <see cref="InternalVariables"/> that this IInternalVariableGetSet object refers to.
        /// </summary>
        InternalVariable InternalVariable { get; }
    }
}
