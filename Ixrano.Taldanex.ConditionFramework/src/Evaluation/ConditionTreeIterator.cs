/*
 * Keeps one cursor position in a ConditionTree, used while the tree is being built. It can be
 * created at the tree's Root (null before the first operator exists) or copied from another
 * iterator. A copy moves independently, which lets a parser descend into a child operator while
 * the parent's cursor stays put. GoLeft and GoRight step into an existing child only when the
 * cursor is on an operator node.
 */
using System;
using Ixrano.Taldanex.ConditionFramework.Nodes;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class ConditionTreeIterator
    {
          private IConditionTreeNode _currentNode;

        public ConditionTreeIterator(ConditionTree tree)
        {
            _currentNode = tree.Root;
        }

        /// <summary>
        /// Copies only the position. Moving either iterator afterwards does not affect the other.
        /// </summary>
        public ConditionTreeIterator(ConditionTreeIterator other)
        {
            _currentNode = other._currentNode;
        }

        public IConditionTreeNode GetCurrentNode()
        {
            return _currentNode;
        }

        /// <summary>
        /// Used by ConditionTree.AddOperator to point the cursor at a newly created Root.
        /// </summary>
        public void SetCurrentNode(IConditionTreeNode node)
        {
            _currentNode = node;
        }

        /// <summary>
        /// Returns false and leaves the cursor in place if the current node is not an operator node
        /// or has no Left child. GoRight behaves the same way for the Right child.
        /// </summary>
        public bool GoLeft()
        {
            try
            {
                if (_currentNode is OperatorNode parent)
                {
                    if (parent.Left != null)
                    {
                        _currentNode = parent.Left;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to move the iterator to the left in the condition tree.", e);
            }
        }

        public bool GoRight()
        {
            try
            {
                if (_currentNode is OperatorNode parent)
                {
                    if (parent.Right != null)
                    {
                        _currentNode = parent.Right;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to move the iterator to the right in the condition tree.", e);
            }
        }
    }
}
