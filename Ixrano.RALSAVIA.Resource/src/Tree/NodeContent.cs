/*
 * Abstract common base for tree node contents; it adds no members of its own to INodeContent.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;

namespace Ixrano.RALSAVIA.Resource.Tree
{
    internal abstract class NodeContent : INodeContent
    {
        #region Internal constructors

        protected NodeContent()
        {
        }

        #endregion Internal constructors
    }
}
