/*
 * Turns a PLC element tree into a boolean condition that can be evaluated on demand. The
 * constructor walks the element's children recursively. Operator elements become operator nodes in
 * a ConditionTree. Variable and constant elements become leaves under whichever operator node a
 * ConditionTreeIterator currently points at. Nested "Condition" elements are walked through
 * without adding a node of their own. Evaluate delegates to the tree; on any failure it logs the
 * chain of exception messages and then rethrows as ConditionNotEvaluatedException.
 */
using System;
using Ixrano.Taldanex.ConditionFramework.Exceptions;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.Infrastructure.Conditions;
using static Ixrano.Taldanex.Infrastructure.IGDT;
using Ixrano.Taldanex.Infrastructure.Logging;
using Ixrano.Taldanex.ConditionFramework.Operators;


namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal class Condition : ICondition
    {
        /// <summary>
        /// Label taken from the last variable element Parse meets, in the form "Condition
        /// &lt;datatype&gt; &lt;name&gt; &lt;variabletype&gt;". For example, datatype "int", name
        /// "speed" and variabletype "plc" give "Condition int speed plc". It stays empty when the
        /// condition holds only operators and constants. Name returns it, and failure log lines
        /// include it.
        /// </summary>
        private string _name = "";

        /// <summary>
        /// Element type names and attribute names that Parse compares against. The comparisons use
        /// ==, so they are exact and case-sensitive.
        /// </summary>
        private const string Variable = "variable";
        private const string NameString = "name";
        private const string Variabletype = "variabletype";
        private const string Datatype = "datatype";

        private const string Value = "value";
        private const string Constant = "constant";

        private const string ConditionString = "Condition";

        /// <summary>
        /// Operator element types. IsOperator and OperatorCreator must list the same set, because
        /// Parse calls OperatorCreator only after IsOperator has accepted the type.
        /// </summary>
        private const string And = "and";
        private const string Or = "or";
        private const string Not = "not";
        private const string Equal = "eq";
        private const string NotEqual = "neq";
        private const string Less = "lt";
        private const string Greater = "gt";
        private const string LessEqual = "leq";
        private const string GreaterEqual = "geq";

        /// <summary>
        /// Accepted values of the datatype attribute, mapped to DataType by String2DataType.
        /// </summary>
        private const string BoolData = "bool";
        private const string Integer = "int";
        private const string Floatingpoint = "float";
        private const string String = "string";
        private const string Combined = "combined";
        private readonly ILogHandler _logHandler = null;
        /// <summary>
        /// Built up during construction and never replaced afterwards. Its root operator node is
        /// created on the first call to AddOperator.
        /// </summary>
        private readonly ConditionTree _parseTree = new ConditionTree();

        public Condition(IPLC plc, ILogHandler logHandler)
        {
            _logHandler = logHandler;
            // The iterator starts at the tree's Root, which is still null here. The first
            // AddOperator call creates Root and points this iterator (or a copy of it) at the new
            // node.
            var iter = new ConditionTreeIterator(_parseTree);
            try
            {
                Parse(plc, iter);
            }
            catch (Exception e)
            {
                // Any failure while building the tree ends construction, with the parse exception
                // kept as the inner exception.
                throw new Exception("Condition() Failed to initialize logging", e);
            }
        }

        /// <summary>
        /// Adds every child of plc to the tree beneath the node that iter points at, recursing into
        /// operator and "Condition" children. Example: an "and" element holding an "eq" element
        /// (with a variable and a constant) plus a bool variable. "and" becomes Root. "eq" becomes
        /// Root.Left, and its two leaves fill eq's Left and then Right. The bool variable then
        /// fills Root.Right. Child types that match no case are skipped without error.
        /// </summary>
        private void Parse(IPLC plc, ConditionTreeIterator iter)
        {
            try
            {
                foreach (var child in plc.Children)
                {
                    if (IsOperator(child.Type))
                    {
                        // A copy, so the caller's iterator stays on the current node. AddOperator
                        // moves only this copy down into the new operator node, and the operator's
                        // own children are parsed against it. Later siblings still attach to the
                        // current node.
                        var childIter = new ConditionTreeIterator(iter);

                        _parseTree.AddOperator(childIter, OperatorCreator(child.Type));

                        Parse(child, childIter);

                    }
                    else
                    {
                        // Leaves and groupings reuse the caller's iterator. A leaf is therefore
                        // placed in the current operator node's Left slot, or in its Right slot if
                        // Left is taken.
                        var childIter = iter;

                        switch (child.Type)
                        {
                            case Condition.ConditionString:
                            {
                                // A nested "Condition" element adds no node. Its children attach
                                // exactly as if they were written at this level.
                                Parse(child, childIter);
                                break;
                            }
                            case Condition.Variable:
                            {
                                var name = child.GetAttribute(NameString);
                                var variableType = child.GetAttribute(Variabletype);
                                var dataType = child.GetAttribute(Datatype);

                                _name = "Condition " + dataType + " " + name + " " + variableType;

                                _parseTree.AddVariable(name, variableType.ToString(), String2DataType(dataType.ToString()), childIter);
                                break;
                            }
                            case Condition.Constant:
                            {
                                var constant = child.GetAttribute(Value);
                                var dataType = child.GetAttribute(Datatype);
                                // The constant's text is converted to the matching type inside
                                // AddConstant, so text that does not parse surfaces here as a
                                // wrapped exception.
                                _parseTree.AddConstant(constant, String2DataType(dataType.ToString()), childIter);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Failed to parse a condition", e);
            }
        }


        private static bool IsOperator(string name)
        {
            return name == And || name == Or || name == Not || name == Equal || name == NotEqual || name == Less || name == Greater || name == LessEqual || name == GreaterEqual;
        }

        /// <summary>
        /// Maps an operator element type to a new operator instance, or returns null if nothing
        /// matches. Parse reaches this only after IsOperator has accepted the name.
        /// </summary>
        private static IOperator OperatorCreator(string operatorName)
        {
            if (operatorName != null)
            {
                switch (operatorName)
                {
                    case And:
                        return new LogicalAnd();
                    case Or:
                        return new LogicalOr();
                    case Not:
                        return new LogicalNot();
                    case Equal:
                        return new RelationEqual();
                    case NotEqual:
                        return new RelationNotEqual();
                    case Less:
                        return new RelationLess();
                    case Greater:
                        return new RelationGreater();
                    case LessEqual:
                        return new RelationLessEqual();
                    case GreaterEqual:
                        return new RelationGreaterEqual();
                }
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive mapping. For example, "Int" or "integer" throws, naming the
        /// offending text.
        /// </summary>
        private static DataType String2DataType(string dataString)
        {
            if (dataString == BoolData)
            {
                return DataType.Bool;
            }

            if (dataString == Integer)
            {
                return DataType.Int;
            }

            if (dataString == Floatingpoint)
            {
                return DataType.Float;
            }

            if (dataString == String)
            {
                return DataType.String;
            }

            if (dataString == Combined)
            {
                return DataType.Combined;
            }

            throw new Exception("String2DataType() Unknown type: " + dataString);
        }

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual string GetConditionAsString()
        {
            return _parseTree.GetConditionAsString();
        }

        /// <summary>
        /// Any exception from the tree is logged as a warning (only when a log handler was
        /// supplied) and then rethrown as ConditionNotEvaluatedException, with the original
        /// exception kept as the inner exception.
        /// </summary>
        public virtual bool Evaluate()
        {
            try
            {
                return _parseTree.Evaluate();
            }
            catch (Exception e)
            {
                if (_logHandler != null)
                {
                    // Flattens the exception chain from outermost to innermost. An exception "A"
                    // wrapping "B" wrapping "C" becomes "A --> B --> C".
                    var str = string.Empty;
                    Exception innerException = e;
                    while (innerException.InnerException != null)
                    {
                        str = str + innerException.Message + " --> ";
                        innerException = innerException.InnerException;
                    }
                    str += innerException.Message;
                    _logHandler?.WriteWarningLogEvent("Condition evaluation failed: " + Name + ", " + str);
                }

                throw new ConditionNotEvaluatedException("Condition not Evaluated", e);
            }
        }
    }
}
