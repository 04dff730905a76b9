using System.Collections.Generic;

namespace Ixrano.RALSAVIA.Infrastructure.Resource.Tree
{
    /// <summary>
    /// Tree node interface
    /// </summary>
    public interface ITreeNode
    {
        /// <summary>
        /// Name of the node
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Presentation name of the node
        /// </summary>
        string NamePresentation { get; }
        /// <summary>
        /// Type of node
        /// </summary>
        string Type { get; }
        /// <summary>
        /// List of contents in node
        /// </summary>
        List<INodeContent> Contents { get; }
        /// <summary>
        /// List of child nodes
        /// </summary>
        List<ITreeNode> Children { get; }
    }
}
