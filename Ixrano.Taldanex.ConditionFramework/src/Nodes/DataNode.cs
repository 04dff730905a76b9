/*
 * Base class for leaf nodes. It stores the NodeType given at construction, and every TryEvaluate
 * overload returns false with a default value, so a subclass overrides only the overload for its
 * own type and a read of the wrong type reports failure instead of throwing.
 */
namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal class DataNode : IConditionTreeNode
    {
        private readonly NodeType _type;

        public DataNode(NodeType type)
        {
            _type = type;
        }

        public virtual bool TryEvaluate(out bool value)
        {
            value = false;
            return false;
        }

        public virtual bool TryEvaluate(out long value)
        {
            value = 0;
            return false;
        }

        public virtual bool TryEvaluate(out double value)
        {
            value = 0;
            return false;
        }

        public virtual bool TryEvaluate(out string value)
        {
            // The string default here is empty, whereas OperatorNode and VariableCombinedNode
            // return null on failure.
            value = string.Empty;
            return false;
        }

        public virtual string NodeInfo => string.Empty;

        public virtual NodeType NodeType => _type;

        public virtual bool IsOperatorNode => false;

        /// <summary>
        /// Only VariableCombinedNode returns true, which is what lets a relational OperatorNode
        /// accept operands of differing NodeType.
        /// </summary>
        public virtual bool IsCombined => false;
    }
}
