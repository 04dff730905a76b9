namespace Ixrano.RALSAVIA.Infrastructure.Resource.Tree
{
    /// <summary>
    /// Interface for a IO node content
    /// </summary>
    public interface IIoNodeContent : INodeContent
    {
        /// <summary>
        /// Reference to Bic io
        /// </summary>
        string RalsaviaIoRef { get; set; }
    }
}
