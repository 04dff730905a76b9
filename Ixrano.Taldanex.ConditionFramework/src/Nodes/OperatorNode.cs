/*
 * Interior node of a condition tree. It combines one or two child nodes through an IOperator and
 * produces a result only through the bool TryEvaluate; the long, double and string overloads
 * always report failure. Logical operators read their children as bools, while relational
 * operators choose int, float or string comparison from the NodeType of the operand that is not
 * combined. When one child is missing, the present child is used and the operator gets false
 * (logical) or 0 (relational) as the second term. Failures are thrown, not returned as false. Each
 * layer wraps the exception, and the public method ends in ConditionNotEvaluatedInternalException.
 */
using System;
using Ixrano.Taldanex.ConditionFramework.Exceptions;
using Ixrano.Taldanex.ConditionFramework.Operators;

namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal class OperatorNode : IConditionTreeNode
    {
        /// <summary>
        /// Either child may be null, which selects unary handling at evaluation time. Both null
        /// makes evaluation throw.
        /// </summary>
        public OperatorNode(IOperator op, IConditionTreeNode left, IConditionTreeNode right )
        {
            Operator = op;
            Left = left;
            Right = right;
        }

        public bool TryEvaluate(out bool value)
        {
            try
            {
                if (Operator == null)
                {
                    value = false;
                    throw new Exception("Operator node is null.");
                }

                // Every exception raised below, including the InvalidOperationException guards,
                // arrives here wrapped and is rewrapped as ConditionNotEvaluatedInternalException.
                return Operator.IsLogical() ? HandleLogicalOp(out value) : HandleRelationOp(out value);
            }
            catch (Exception exception)
            {
                throw new ConditionNotEvaluatedInternalException("Failed to evaluate an operatornode.", exception);
            }
        }

        public bool TryEvaluate(out long value)
        {
            value = 0;
            return false;
        }

        public bool TryEvaluate(out double value)
        {
            value = 0;
            return false;
        }

        public bool TryEvaluate(out string value)
        {
            value = null;
            return false;
        }

        /// <summary>
        /// Because this is Unknown, an operator node used as an operand of a relational node either
        /// fails the type match or reaches the Unknown case and throws, so nested operator nodes
        /// only work under logical operators.
        /// </summary>
        public NodeType NodeType => NodeType.Unknown;

        public bool IsOperatorNode => true;

        public IOperator Operator { get; set; }

        public IConditionTreeNode Left { get; set; }

        public IConditionTreeNode Right { get; set; }

        public string NodeInfo => Operator.NodeInfo;

        public bool IsCombined => false;

        private bool HandleLogicalOp(out bool value)
        {
            try
            {
                if (Left != null && Right != null)
                {
                    return TryEvalLogicalBool(out value);
                }

                // This is true exactly when Left is non-null. With Left null and Right set, both
                // terms are false. The both-null case also gives true but is rejected just below.
                var isLeft = Left != null || Right == null && !(Right != null);

                if (Left == null && Right == null)
                {
                    value = false;
                    throw new Exception("Value node is null.");
                }

                // Unary logical example: LogicalNot with Left evaluating to true gives Apply(true,
                // false), which is false.
                return TryEvalLogicalBoolUnary(out value, isLeft);
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate an logical operator node.", exception);
            }
        }

        private bool HandleRelationOp(out bool value)
        {
            try
            {
                if (Left != null && Right != null)
                {
                    IConditionTreeNode node1;
                    IConditionTreeNode node2;

                    // The swap only decides whose NodeType chooses the comparison, so node1 is the
                    // non-combined operand when Left is combined. The TryEvalRelation methods
                    // below still read Left and Right in their written order.
                    if (Left.IsCombined)
                    {
                        node1 = Right;
                        node2 = Left;
                    }
                    else
                    {
                        node1 = Left;
                        node2 = Right;
                    }

                    // Example: a VariableStringNode-type String node against a
                    // VariableCombinedNode passes through node2.IsCombined and uses string
                    // comparison. Int against Float fails and throws "Node types mismatch". If
                    // both operands are combined, node1 is combined and its Combined case throws.
                    if (node1.NodeType == node2.NodeType || node2.IsCombined)
                    {
                        switch (node1.NodeType)
                        {
                            case NodeType.Int:
                                return TryEvalRelationInt(out value);
                            case NodeType.Float:
                                return TryEvalRelationFloat(out value);
                            case NodeType.String:
                                return TryEvalRelationString(out value);
                            case NodeType.Unknown:
                                throw new Exception("handleRelationOp() Unknown node type");
                            case NodeType.Bool:
                                throw new Exception("handleRelationOp() - NodType is BOOL");
                            case NodeType.Combined:
                                throw new Exception("handleRelationOp() - NodType is COMBINED");
                            default:
                                throw new Exception("handleRelationOp() Data type not yet implemented");
                        }
                    }

                    value = false;
                    throw new Exception("Node types mismatch.");
                }

                // Same left/right rule as in HandleLogicalOp.
                var isLeft = Left != null || Right == null && !(Right != null);

                if (Left == null && Right == null)
                {
                    value = false;
                    throw new Exception("Value node is null.");
                }

                // A single relational operand is always read as a long and compared with 0,
                // whatever its NodeType. For example, Left = 5 with RelationGreater gives 5 > 0,
                // which is true.
                return TryEvalRelationIntUnary(out value, isLeft);
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate a relational operator node", exception);
            }
        }

        /**
     * Handler for logical operators, i.e. and, or, not.
     */
        private bool TryEvalLogicalBool(out bool value)
        {
            try
            {
                // Both children are evaluated before either result is checked, so a failing left
                // child does not stop the right child from being evaluated.
                var foundValue1 = Left.TryEvaluate(out bool value1);
                var foundValue2 = Right.TryEvaluate(out bool value2);

                if (foundValue1 && foundValue2)
                {
                    // HandleLogicalOp only routes here when IsLogical is true, so the
                    // LogicalOperator branch is the one taken from that path.
                    if (Operator.IsLogical())
                    {
                        var op = Operator as LogicalOperator;
                        if (op != null)
                        {
                            value = op.Apply(value1, value2);
                            return true;
                        }
                    }
                    else
                    {
                        var op = Operator as RelationalOperator;
                        if (op != null)
                        {
                            value = op.Apply(value1, value2);
                            return true;
                        }
                    }
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate a logical operator node.", exception);
            }
        }

        private bool TryEvalLogicalBoolUnary(out bool value, bool isLeft)
        {
            try
            {
                var yieldValue = isLeft ? Left.TryEvaluate(out bool value1) : Right.TryEvaluate(out value1);

                if (yieldValue)
                {
                    if (Operator.IsLogical())
                    {
                        var op = Operator as LogicalOperator;
                        if (op != null)
                        {
                            value = op.Apply(value1, false);
                            return true;
                        }
                    }
                    else
                    {
                        var op = Operator as RelationalOperator;
                        if (op != null)
                        {
                            value = op.Apply(value1, false);
                            return true;
                        }
                    }
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate a logical unary operator node.", exception);
            }
        }

        /**
    * Relational operator with int operands.
    */
        private bool TryEvalRelationInt(out bool value)
        {
            // This guard is outside the try, so its InvalidOperationException is not wrapped here.
            // It is wrapped by HandleRelationOp and TryEvaluate instead.
            if (Operator.IsLogical())
            {
                throw new InvalidOperationException("Logical operators cannot be used for integer evaluation.");
            }

            try
            {
                var foundValue1 = Left.TryEvaluate(out long value1);
                var foundValue2 = Right.TryEvaluate(out long value2);

                if (foundValue1 && foundValue2 && Operator is RelationalOperator)
                {
                    // Both values are boxed as long, so Int64.CompareTo receives a matching type
                    // and does not throw.
                    value = ((RelationalOperator)Operator).Apply(value1, value2);
                    return true;
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate an Int operator node.", exception);
            }
        }

        /**
        * Relational operator with double operands.
        */
        private bool TryEvalRelationFloat(out bool value)
        {
            if (Operator.IsLogical())
            {
                throw new InvalidOperationException("Logical operators cannot be used for integer evaluation.");
            }

            try
            {
                // If one operand is a combined node, it is asked for a double through the DataNode
                // overload.
                var foundValue1 = Left.TryEvaluate(out double value1);
                var foundValue2 = Right.TryEvaluate(out double value2);

                if (foundValue1 && foundValue2 && Operator is RelationalOperator)
                {
                    value = ((RelationalOperator) Operator).Apply(value1, value2);
                    return true;
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate a Float operator node.", exception);
            }
        }

        /**
        * Relational operator with string operands.
        */
        private bool TryEvalRelationString(out bool value)
        {
            if (Operator.IsLogical())
            {
                throw new InvalidOperationException("Logical operators cannot be used for integer evaluation.");
            }

            try
            {
                // The left string is the receiver of CompareTo, which for strings compares using
                // the current culture. A null left string throws and is wrapped below.
                var foundValue1 = Left.TryEvaluate(out string value1);
                var foundValue2 = Right.TryEvaluate(out string value2);

                if (foundValue1 && foundValue2 && Operator is RelationalOperator)
                {
                    value = ((RelationalOperator)Operator).Apply(value1, value2);
                    return true;
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate a String operator node.", exception);
            }
        }

        /**
        * Operator with unary long/int operands.
        */
        private bool TryEvalRelationIntUnary(out bool value, bool isLeft)
        {
            if (Operator.IsLogical())
            {
                throw new InvalidOperationException("Logical operators cannot be used for integer evaluation.");
            }

            try
            {
                // If only Right is set, value1 receives Right's result through the same out
                // variable.
                var yieldValue = isLeft ? Left.TryEvaluate(out long value1) : Right.TryEvaluate(out value1);

                if (yieldValue && Operator is RelationalOperator)
                {
                    // The literal is written 0L because Int64.CompareTo(object) throws
                    // ArgumentException when given a boxed int.
                    value = ((RelationalOperator)Operator).Apply(value1, 0L);
                    return true;
                }

                value = false;
                throw new Exception("Value node is null.");
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to evaluate an Int Unary operatornode.", exception);
            }
        }
    }
}
