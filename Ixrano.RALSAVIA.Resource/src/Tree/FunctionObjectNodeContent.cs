/*
 * Tree node content that holds the string of one RALSAVIAFunctionObject attribute, created by
 * TreeNode for each such attribute of a Content child.
 */
using Ixrano.RALSAVIA.Infrastructure.Resource.Tree;

namespace Ixrano.RALSAVIA.Resource.Tree
{
    internal class FunctionObjectNodeContent : NodeContent, IFunctionObjectNodeContent
    {
        #region Internal constructors

        internal FunctionObjectNodeContent(string functionObjectReference)
        {
            FunctionObjectReference = functionObjectReference;
        }

        #endregion Internal constructors

        #region Public Properties

        public string FunctionObjectReference { get; }

        #endregion Public Properties
    }
}
