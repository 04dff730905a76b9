namespace Ixrano.RALSAVIA.Infrastructure.Resource.Tree
{
    /// <summary>
    /// Marker interface for the contents of a tree node
    /// </summary>
    public interface INodeContent
    {
    }
}
