/*
 * Builds a tree recursively from a PLC node. Group children become child TreeNodes, and Content
 * children add function object and IO references as this node's contents. Name and
 * NamePresentation must be present; Type stays null when the attribute is missing.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;
using Ixrano.Taldanex.Infrastructure;

namespace Ixrano.RALSAVIA.Resource.Tree
{
    internal class TreeNode : ITreeNode
    {
        #region Internal constructors

        internal TreeNode(IPLC ioNode)
        {
            Name = ioNode.GetAttribute("Name").ToString();
            NamePresentation = ioNode.GetAttribute("NamePresentation").ToString();
            if (ioNode.HasAttribute("Type"))
                Type = ioNode.GetAttribute("Type").ToString();

            Contents = new List<INodeContent>();
            Children = new List<ITreeNode>();

            // Children of any type other than Group or Content are ignored. For each Content
            // child, all of its function object references are added before its IO references, so
            // Contents does not keep the interleaving of the attributes.
            foreach (IPLC c in ioNode.Children)
            {
                if (c.Type.Equals("Group"))
                {
                    Children.Add(new TreeNode(c));
                }
                else if (c.Type.Equals("Content"))
                {
                    foreach(IGDT functionObject in c.GetAttributes("RALSAVIAFunctionObject"))
                    {
                        Contents.Add(new FunctionObjectNodeContent(functionObject.ToString()));
                    }

                    foreach (IGDT io in c.GetAttributes("BICTIO"))
                    {
                        Contents.Add(new IoNodeContent(io.ToString()));
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public string Name { get; }

        public string NamePresentation { get; }

        public string Type { get; }

        public List<INodeContent> Contents { get; }

        public List<ITreeNode> Children { get; }

        #endregion
    }
}
