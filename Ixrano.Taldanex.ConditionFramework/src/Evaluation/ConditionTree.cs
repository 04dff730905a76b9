/*
 * Holds a binary tree of operator nodes and typed leaf nodes and evaluates it to a single bool.
 * Nodes are added only through AddOperator, AddVariable and AddConstant, each of which works at
 * the position given by a ConditionTreeIterator. An operator node fills its Left slot first, then
 * its Right slot, and throws once both are taken. The first operator becomes Root. If no operator
 * is ever added, one bool leaf can stand alone in a separate unary root. Evaluate and
 * GetConditionAsString prefer Root and fall back to that unary root.
 */
using System;
using System.Globalization;
using Ixrano.Taldanex.ConditionFramework.Exceptions;
using Ixrano.Taldanex.ConditionFramework.Nodes;
using Ixrano.Taldanex.ConditionFramework.Operators;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.Infrastructure.Conditions;
using static Ixrano.Taldanex.Infrastructure.IGDT;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class ConditionTree
    {
        /// <summary>
        /// First operator node created by AddOperator. While it is null, the only leaf the tree
        /// accepts is a bool one, which goes into _unaryRoot.
        /// </summary>
        internal OperatorNode Root = null;

        /// <summary>
        /// Used only for a condition that is a single bool constant or bool variable with no
        /// operator. Evaluation falls back to it only when Root is null.
        /// </summary>
        private IConditionTreeNode _unaryRoot = null;

        /// <summary>
        /// Evaluates from Root, or else from the unary root. If the node reports that it could not
        /// produce a value, ConditionNotEvaluatedInternalException is thrown. A tree with neither
        /// root throws a plain Exception.
        /// </summary>
        public bool Evaluate()
        {
            bool evalResult;

            if (Root != null)
            {
                evalResult = Root.TryEvaluate(out bool answer);
                if (!evalResult)
                {
                    throw new ConditionNotEvaluatedInternalException("ConditionTree.Evaluate()-FAILS:");
                }

                return answer;
            }
            else if (_unaryRoot != null)
            {
                evalResult = _unaryRoot.TryEvaluate(out bool answer);
                if (!evalResult)
                {
                    throw new ConditionNotEvaluatedInternalException("ConditionTree.Evaluate()-FAILS:");
                }

                return answer;
            }

            throw new Exception("Missing root.");
        }

        /// <summary>
        /// Renders the tree in infix form and appends " result=(true)" or " result=(false)".
        /// Because it calls Evaluate, it can throw for the same reasons Evaluate does, and it reads
        /// the current variable values.
        /// </summary>
        public string GetConditionAsString()
        {
            string conString;
            if (Root != null)
            {
                conString = GetConditionAsString(Root);
            }
            else if (_unaryRoot != null)
            {
                conString = GetConditionAsString(_unaryRoot);
            }
            else
            {
                throw new Exception("Missing root.");
            }


            var b = Evaluate();
            var strb = "false";
            if (b)
            {
                strb = "true";
            }

            conString += " result=(" + strb + ")";
            return conString;



        }


        /// <summary>
        /// Renders a node recursively. Parentheses and spaces are added only when both children
        /// render to non-empty text. For example, left "A", operator info "eq" and right "B" give
        /// "(A eq B)". With only one side non-empty, the parts are joined with no spaces or
        /// parentheses: left "X" and info "not" give "Xnot". A leaf renders as its NodeInfo alone.
        /// </summary>
        public string GetConditionAsString(IConditionTreeNode node)
        {
            string conString = "";

            string nodeLeftString = "";
            string nodeRightString = "";
            string nodeInfo = node.NodeInfo;

            // Only operator nodes have children. Any other node type leaves both side strings
            // empty.
            var node1 = node as OperatorNode;
            if (node1 != null)
            {
                if (node1.Left != null)
                {
                    nodeLeftString = GetConditionAsString(node1.Left);
                }

                if (node1.Right != null)
                {
                    nodeRightString = GetConditionAsString(node1.Right);
                }
            }

            if (nodeLeftString.Length > 0 && nodeRightString.Length > 0)
            {
                conString += "(";
            }

            conString += nodeLeftString;

            if (nodeLeftString.Length > 0 && nodeRightString.Length > 0)
            {
                conString += " ";
            }

            conString += nodeInfo;

            if (nodeLeftString.Length > 0 && nodeRightString.Length > 0)
            {
                conString += " ";
            }


            conString += nodeRightString;

            if (nodeLeftString.Length > 0 && nodeRightString.Length > 0)
            {
                conString += ")";
            }

            return conString;
        }

        /// <summary>
        /// Adds a constant leaf under the operator node at iter, filling Left first and then Right.
        /// The constant's text is parsed according to dataType. Combined constants are rejected,
        /// and so is a third leaf under the same node. Every failure is rethrown wrapped in "Failed
        /// to add constant to condition tree.".
        /// </summary>
        public void AddConstant(IGDT constant, DataType dataType, ConditionTreeIterator iter)
        {
            try
            {
                if (Root != null)
                {
                    var parentNode = iter.GetCurrentNode() as OperatorNode;

                    if (parentNode != null)
                    {
                        switch (dataType)
                        {
                            case DataType.Int:
                                // long.Parse uses the current culture. Text such as "12.0" or a
                                // value outside the long range throws.
                                var intConstant = long.Parse(constant.ToString());
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new ConstantIntNode(intConstant);
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new ConstantIntNode(intConstant);
                                }
                                else
                                {
                                    throw new Exception("addConstant() int node already full");
                                }

                                break;
                            case DataType.Float:
                                // Parsed with the invariant culture, so "1.5" is read as one and a
                                // half on any machine locale.
                                var floatConstant = double.Parse(constant.ToString(), CultureInfo.InvariantCulture);
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new ConstantFloatNode(floatConstant);
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new ConstantFloatNode(floatConstant);
                                }
                                else
                                {
                                    throw new Exception("addConstant() float node already full");
                                }

                                break;
                            case DataType.String:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new ConstantStringNode(constant.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new ConstantStringNode(constant.ToString());
                                }
                                else
                                {
                                    throw new Exception("addConstant() string node already full");
                                }

                                break;

                            case DataType.Bool:
                                // bool.Parse accepts "true" or "false", ignoring case. Any other
                                // text throws.
                                var boolConstant = bool.Parse(constant.ToString());

                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new ConstantBoolNode(boolConstant);
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new ConstantBoolNode(boolConstant);
                                }
                                else
                                {
                                    throw new Exception("addConstant() bool node already full");
                                }

                                break;

                            case DataType.Combined:
                                throw new Exception("addConstant() Combined type not supported (For Constant).");

                            case DataType.NoData:
                                throw new Exception("addConstant() Unknown data type");

                            default:
                                throw new NotImplementedException("addConstant() Data type not yet implemented");
                        }
                    }
                    else
                    {
                        throw new Exception("addConstant() parent is not OperatorNode");
                    }
                }
                else if (Root == null && dataType == DataType.Bool)
                {
                    // This is a special case where we only have a single node (a constant)
                    var boolConstant = bool.Parse(constant.ToString());
                    _unaryRoot = new ConstantBoolNode(boolConstant);
                }
                else
                {
                    // A non-bool leaf arriving before any operator has nowhere to go.
                    throw new Exception("addConstant() called first");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to add constant to condition tree.", e);
            }
        }

        /// <summary>
        /// Adds a variable leaf under the operator node at iter, using the same Left-then-Right
        /// filling rule as AddConstant. The leaf stores only variableType and the name; it reads
        /// the value when evaluated. Unlike constants, Combined variables are accepted. Failures
        /// are rethrown wrapped in "Failed to add variable to condition tree.".
        /// </summary>
        public void AddVariable(IGDT variableName, string variableType, DataType dataType, ConditionTreeIterator iter)
        {
            try
            {
                if (Root != null)
                {
                    var parentNode = iter.GetCurrentNode() as OperatorNode;
                    if (parentNode != null)
                    {
                        switch (dataType)
                        {
                            case DataType.Int:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new VariableIntNode(variableType, variableName.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new VariableIntNode(variableType, variableName.ToString());
                                }
                                else
                                {
                                    throw new Exception("addVariable() node already full");
                                }

                                break;
                            case DataType.Float:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new VariableFloatNode(variableType, variableName.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new VariableFloatNode(variableType, variableName.ToString());
                                }
                                else
                                {
                                    throw new Exception("addVariable() node already full");
                                }

                                break;
                            case DataType.String:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new VariableStringNode(variableType, variableName.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new VariableStringNode(variableType, variableName.ToString());
                                }
                                else
                                {
                                    throw new Exception("addVariable() node already full");
                                }

                                break;
                            case DataType.Combined:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new VariableCombinedNode(variableType, variableName.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new VariableCombinedNode(variableType, variableName.ToString());
                                }
                                else
                                {
                                    throw new Exception("addVariable() node already full");
                                }

                                break;
                            case DataType.NoData:
                                throw new Exception("addVariable() Unknown data type");
                            case DataType.Bool:
                                if (parentNode.Left == null)
                                {
                                    parentNode.Left = new VariableBoolNode(variableType, variableName.ToString());
                                }
                                else if (parentNode.Left != null && parentNode.Right == null)
                                {
                                    parentNode.Right = new VariableBoolNode(variableType, variableName.ToString());
                                }
                                else
                                {
                                    throw new Exception("addVariable() node already full");
                                }

                                break;

                            default:
                                throw new NotImplementedException("addVariable() Data type not yet implemented");
                        }

                    }
                    else
                    {
                        throw new Exception("addVariable() parent is not OperatorNode");
                    }
                }
                else if(Root == null && dataType == DataType.Bool)
                {
                    // This is a special case where we only have a single node (a variable)
                    _unaryRoot = new VariableBoolNode(variableType, variableName.ToString());
                }
                else
                {
                    throw new Exception("addVariable() called first");
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to add variable to condition tree.", e);
            }
        }

        /// <summary>
        /// Sets the operator on the node that iter points at. AddOperator calls it right after
        /// creating or entering that node, so a second assignment to the same node throws.
        /// </summary>
        private void AddOp(IOperator op, ConditionTreeIterator iter)
        {
            if (Root != null)
            {
                var parentNode = iter.GetCurrentNode() as OperatorNode;
                if (parentNode != null)
                {
                    if (parentNode.Operator == null)
                    {
                        parentNode.Operator = op;
                    }
                    else
                    {
                        throw new Exception("addOp() node already has operator");
                    }
                }
                else
                {
                    throw new Exception("addOp() parent is not OperatorNode");
                }
            }
            else
            {
                throw new Exception("addOp() called first");
            }
        }

        /// <summary>
        /// Creates an empty operator node, moves iter onto it and gives it op. The first call
        /// creates Root and points iter at it. Later calls attach the new node to the current
        /// node's Left slot, or its Right slot if Left is taken, and then step iter down into it.
        /// Callers pass a copy of their iterator so that their own position does not change.
        /// </summary>
        public void AddOperator(ConditionTreeIterator iter, IOperator op)
        {
            try
            {
                if (Root != null)
                {
                    var parentNode = iter.GetCurrentNode() as OperatorNode;
                    if (parentNode != null)
                    {
                        if (parentNode.Left == null)
                        {
                            parentNode.Left = new OperatorNode(null, null, null);
                            // GoLeft succeeds here because Left was just set. It moves iter so
                            // that AddOp and the operator's later children target the new node.
                            iter.GoLeft();
                            AddOp(op, iter);
                        }
                        else if (parentNode.Left != null && parentNode.Right == null)
                        {
                            parentNode.Right = new OperatorNode(null, null, null);
                            iter.GoRight();
                            AddOp(op, iter);
                        }
                        else
                        {
                            throw new Exception("addOperator() node already full");
                        }
                    }
                    else
                    {
                        throw new Exception("addOperator() parent is not OperatorNode");
                    }
                }
                else
                {
                    // Root is null, so this operator starts the tree. Whatever node iter pointed
                    // at before is ignored.
                    Root = new OperatorNode(null, null, null);
                    iter.SetCurrentNode(Root);
                    AddOp(op, iter);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to add operator to condition tree.", e);
            }
        }
    }
}
