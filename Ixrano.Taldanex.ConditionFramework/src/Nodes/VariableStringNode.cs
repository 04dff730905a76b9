/*
 * Leaf node that reads a string variable by name from the variable suppliers registered for its
 * type, obtained through ConditionFactory.Instance. TryEvaluate returns the value of the first
 * supplier that has the variable. NodeInfo also reads the value, for display in the rendered
 * condition string.
 */
using System;
using Ixrano.Taldanex.ConditionFramework.Exceptions;
using Ixrano.Taldanex.Infrastructure.Conditions;

namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal class VariableStringNode : DataNode
    {
        private readonly string _type;
        private readonly string _name;

        public VariableStringNode(string type, string name) : base(NodeType.String)
        {
            _type = type;
            _name = name;
        }

        /// <summary>
        /// Returns true with the first non-null variable found among the suppliers. It returns
        /// false with null when no supplier has the variable, or when a ConditionFrameworkException
        /// is thrown. Any other exception is rethrown with the variable name in the message.
        /// </summary>
        public override bool TryEvaluate(out string value)
        {
            try
            {

                var variables = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var variable in variables)
                {
                    var varIO = variable.GetVariable(_type, _name);
                    if (varIO != null)
                    {
                        value = varIO.GetValue();

                        return true;
                    }
                }

            }
            catch (ConditionFrameworkException)
            {
                value = null;
                return false;
            }
            catch (Exception e)
            {
                throw new Exception("Failed to Evaluate variable with name: " + _name, e);
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Formats as "name:type:string(value)". For example, name "door", type "plc" and value
        /// "open" give "door:plc:string(open)". The loop does not stop at the first match, so the
        /// last supplier that has the variable supplies the value; with no match the value is
        /// empty. Exceptions from the suppliers are not caught here.
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                string value = "";

                var variables = ConditionFactory.Instance.GetVariableSuppliers(_type);

                foreach (var variable in variables)
                {
                    var varIO = variable.GetVariable(_type, _name);
                    if (varIO != null)
                    {
                        value = varIO.GetValue();

                    }
                }


                string nodeInfo = _name;
                nodeInfo += ":";
                nodeInfo += _type;
                nodeInfo += ":";
                nodeInfo += "string(";
                nodeInfo += value;
                nodeInfo += ")";
                return nodeInfo;
            }
        }
    }
}
