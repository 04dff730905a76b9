namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a language input.
    /// </summary>
    public interface IInput : IInputOutput
    {
        /// <summary>
        /// Retrieves the type of input that this is.
        /// </summary>
        InputType InputType { get; }
    }
}
