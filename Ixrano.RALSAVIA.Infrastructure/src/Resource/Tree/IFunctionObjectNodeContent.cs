namespace Ixrano.RALSAVIA.Infrastructure.Resource.Tree
{
    /// <summary>
    /// Interface for a function object node content
    /// </summary>
    public interface IFunctionObjectNodeContent : INodeContent
    {
        /// <summary>
        /// Function object reference
        /// </summary>
        string FunctionObjectReference { get; }
    }
}
