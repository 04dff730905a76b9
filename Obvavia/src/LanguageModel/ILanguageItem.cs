using Obvavia.Graph;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a language item that is dictated by the Bodywork Interface language.
    /// This can for example be a constant, an and operator or a power supply input.
    /// </summary>
    public interface ILanguageItem : IItem
    {
        /// <summary>
        /// Retrieves the name of this language item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Retrieves the type of language item that this is.
        /// </summary>
        LanguageItemType LanguageItemType { get; }
    }
}
