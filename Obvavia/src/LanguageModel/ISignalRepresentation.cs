namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a way a signal of an input/output can be represented.
    /// </summary>
    public interface ISignalRepresentation
    {
        /// <summary>
        /// Retrieves the name of the signal.
        /// </summary>
        string SignalName { get; }

        /// <summary>
        /// Retrieves the type of signal representation.
        /// </summary>
        SignalRepresentationType Type { get; }
    }
}
