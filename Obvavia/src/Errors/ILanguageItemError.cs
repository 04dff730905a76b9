using Obvavia.LanguageModel;

namespace Obvavia.Errors
{
    /// <summary>
    /// Represents a error from a language item.
    /// </summary>
    public interface ILanguageItemError : IBicLanguageError
    {
        /// <summary>
        /// The language item that is the cause of this error.
        /// </summary>
        ILanguageItem AffectedLanguageItem { get;}
    }
}
