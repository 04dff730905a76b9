namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    /// <summary>
    /// Represents a locale
    /// </summary>
    public interface ILocale
    {
        /// <summary>
        /// Name of the locale
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Name presentation of the locale
        /// </summary>
        string NamePresentation { get; }
    }
}
