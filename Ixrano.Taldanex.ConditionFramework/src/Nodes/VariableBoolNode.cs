/*
 * Leaf nodes that read a named variable at evaluation time instead of holding a value. Each node
 * fetches the suppliers registered for its type from ConditionFactory.Instance, asks them in
 * order, and converts the string value of the first variable found. The bool, float and int nodes
 * return false only when no supplier knows the variable; a parse error or a supplier exception is
 * rethrown wrapped with the variable name. The combined node reports NodeType Combined and filters
 * by the variable's declared data type, which lets HandleRelationOp pair it with an operand of
 * another type. NodeInfo reads the live value for display, using the same supplier lookup.
 */
using System;
using System.Collections.Generic;
using Ixrano.Taldanex.ConditionFramework.Evaluation;
using Ixrano.Taldanex.Infrastructure.Conditions;

namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal class VariableBoolNode : DataNode
    {
        /// <summary>
        /// Used both as the registry key in ConditionFactory and as the type argument passed to
        /// each supplier.
        /// </summary>
        private readonly string _type;
        private readonly string _name;

        public VariableBoolNode(string type, string name) : base(NodeType.Bool)
        {
            _type = type;
            _name = name;
        }

        public override bool TryEvaluate(out bool value)
        {
            try
            {
                // The factory returns a copy, so suppliers are queried here without holding the
                // factory lock.
                List<IVariableSupplier> variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var valueString = variable.GetValue();
                        // bool.Parse ignores case and surrounding whitespace, so " TRUE " parses.
                        // A value such as "1" throws FormatException, which is wrapped below.
                        value = bool.Parse(valueString);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            // Reached when no supplier is registered for the type or none returns the variable.
            value = false;
            return false;
        }

        public override string NodeInfo
        {
            get
            {
                var valString = "";
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                // This loop has no break, so when several suppliers know the variable, the last
                // one supplies the shown value, unlike TryEvaluate, which uses the first. There is
                // no try here, so supplier exceptions propagate unwrapped.
                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        valString = variable.GetValue();
                    }
                }

                // The result has the form name:type:bool(value), with empty parentheses when
                // nothing was found.
                var info = _name;
                info += ":";
                info += _type;
                info += ":";
                info += "bool(";
                info += valString;
                info += ")";

                return info;
            }
        }
    }

    internal class VariableCombinedNode : DataNode
    {
        private readonly string _type;
        private readonly string _name;

        public VariableCombinedNode(string type, string name) : base(NodeType.Combined)
        {
            _type = type;
            _name = name;
        }

        /// <summary>
        /// This is not an override of TryEvaluate, so OperatorNode never calls it. It succeeds only
        /// for a variable whose declared type is Float. A found variable of another type is skipped
        /// and the next supplier is tried, and value is left unchanged on failure.
        /// </summary>
        public bool Evaluate(ref double value)
        {
            try
            {
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        // A variable that does not implement IVariableDataType makes this direct
                        // cast throw InvalidCastException, which is then wrapped with the variable
                        // name.
                        var isNumericVariable = (IVariableDataType) variable;
                        if (isNumericVariable.DataType == Infrastructure.IGDT.DataType.Float)
                        {
                            var valueString = variable.GetValue();
                            // Uses the default double styles with the invariant culture, so "1.5"
                            // parses as 1.5 on any machine.
                            value = double.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture);
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            return false;
        }

        public bool Evaluate(ref int value)
        {
            try
            {
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var isNumericVariable = (IVariableDataType) variable;
                        if (isNumericVariable.DataType == Infrastructure.IGDT.DataType.Int)
                        {
                            var valueString = variable.GetValue();
                            // int.Parse uses the current culture and the Int32 range, so a value
                            // above 2147483647 throws OverflowException, which is wrapped.
                            value = int.Parse(valueString);
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            return false;
        }

        /// <summary>
        /// This is the combined node's only TryEvaluate override, so through OperatorNode it yields
        /// a value only on the string comparison path. The raw string is returned only when the
        /// declared type is String.
        /// </summary>
        public override bool TryEvaluate(out string value)
        {
            try
            {
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var isNumericVariable = (IVariableDataType) variable;
                        if (isNumericVariable.DataType == Infrastructure.IGDT.DataType.String)
                        {
                            value = variable.GetValue();
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            value = null;
            return false;
        }

        public override string NodeInfo
        {
            get
            {
                var valString = "";
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var isNumericVariable = (IVariableDataType) variable;
                        // Display covers String, Float and Int variables. As in the other NodeInfo
                        // getters, the last matching supplier wins.
                        if (isNumericVariable.DataType == Infrastructure.IGDT.DataType.String ||
                            isNumericVariable.DataType == Infrastructure.IGDT.DataType.Float ||
                            isNumericVariable.DataType == Infrastructure.IGDT.DataType.Int)
                        {
                            valString = variable.GetValue();
                        }
                    }
                }

                var info = _name;
                info += ":";
                info += _type;
                info += ":";
                info += "combined(";
                info += valString;
                info += ")";

                return info;
            }
        }

        /// <summary>
        /// OperatorNode.HandleRelationOp checks this to skip the NodeType equality test for this
        /// operand.
        /// </summary>
        public override bool IsCombined => true;
    }

    internal class VariableFloatNode : DataNode
    {
        private readonly string _type;
        private readonly string _name;

        public VariableFloatNode(string type, string name) : base(NodeType.Float)
        {
            _type = type;
            _name = name;
        }

        public override bool TryEvaluate(out double value)
        {
            try
            {
                List<IVariableSupplier> variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var valueString = variable.GetValue();
                        // NumberStyles.Float accepts a sign, a decimal point, an exponent and
                        // surrounding whitespace, but not thousands separators. For example,
                        // "1.5e3" gives 1500 and "1,500" throws.
                        value = double.Parse(valueString, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            value = 0;
            return false;
        }

        public override string NodeInfo
        {
            get
            {
                var valString = "";
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        valString = variable.GetValue();
                    }
                }

                var info = _name;
                info += ":";
                info += _type;
                info += ":";
                info += "float(";
                info += valString;
                info += ")";

                return info;
            }
        }
    }

    internal class VariableIntNode : DataNode
    {
        private readonly string _type;
        private readonly string _name;

        public VariableIntNode(string type, string name) : base(NodeType.Int)
        {
            _type = type;
            _name = name;
        }

        public override bool TryEvaluate(out long value)
        {
            try
            {
                List<IVariableSupplier> variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        var valueString = variable.GetValue();
                        // With NumberStyles.Float, long.Parse accepts a decimal point and an
                        // exponent but requires an integral result: "1e3" gives 1000 and "2.0"
                        // gives 2, while "2.5" throws OverflowException.
                        value = long.Parse(valueString, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, exception);
            }

            value = 0;
            return false;
        }

        public override string NodeInfo
        {
            get
            {
                var valString = "";
                var variableSuppliers = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var supplier in variableSuppliers)
                {
                    var variable = supplier.GetVariable(_type, _name);
                    if (variable != null)
                    {
                        // Shows the raw string without parsing, so a value TryEvaluate would
                        // reject still appears here.
                        valString = variable.GetValue();
                    }
                }

                var info = _name;
                info += ":";
                info += _type;
                info += ":";
                info += "int(";
                info += valString;
                info += ")";

                return info;
            }
        }
    }
}
