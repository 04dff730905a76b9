namespace Obvavia
{
    /// <summary>
    /// Represents error information.
    /// </summary>
    public interface IErrorInformation
    {
        /// <summary>
        /// Is true if there are errors.
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Retrieves an array of information about all errors.
        /// </summary>
        Errors.IBicLanguageError[] Errors { get; }
    }
}
