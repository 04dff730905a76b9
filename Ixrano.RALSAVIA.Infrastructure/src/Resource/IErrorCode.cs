namespace Ixrano.RALSAVIA.Infrastructure.Resource
{
    /// <summary>
    /// Represents a error code
    /// </summary>
    public interface IErrorCode
    {
        /// <summary>
        /// Presentation name of an error code
        /// </summary>
        string NamePresentation { get; }
        /// <summary>
        /// Identifier of an error code
        /// </summary>
        string Identifier { get; }
        /// <summary>
        /// Description of an error code
        /// </summary>
        string Description { get; }
    }
}
