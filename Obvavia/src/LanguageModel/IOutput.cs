namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents an output.
    /// </summary>
    public interface IOutput : IInputOutput
    {
        /// <summary>
        /// Retrieves the type of output that this is.
        /// </summary>
        OutputType OutputType { get; }

        /// <summary>
        /// Brakepedal and ignition are examples of outputs that should be multiple use, 
        /// that is multiple inputs can be connected.
        /// </summary>
        bool MultipleUseAllowed { get; }
    }
}
