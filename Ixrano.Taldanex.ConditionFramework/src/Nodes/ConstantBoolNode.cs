/*
 * Leaf nodes that hold a fixed bool, double, long or string value. Each one overrides only the
 * TryEvaluate overload that matches its NodeType, and that overload always succeeds; the other
 * overloads keep DataNode's failing defaults. NodeInfo renders the stored value, and the numeric
 * nodes format with the invariant culture, so 2.5 always shows as "2.5" regardless of the machine
 * locale.
 */
using System;

namespace Ixrano.Taldanex.ConditionFramework.Nodes
{
    internal class ConstantBoolNode : DataNode
    {
        private readonly bool _value;

        public ConstantBoolNode(bool value) : base(NodeType.Bool)
        {
            _value = value;
        }

        public override bool TryEvaluate(out bool value)
        {
            value = _value;
            return true;
        }

        /// <summary>
        /// bool.ToString yields "True" or "False".
        /// </summary>
        public override string NodeInfo => _value.ToString();
    }

    internal class ConstantFloatNode : DataNode
    {
        private readonly double _value;

        public ConstantFloatNode(double value) : base(NodeType.Float)
        {
            _value = value;
        }

        /// <summary>
        /// Reading this node through the long or string overload returns false from DataNode, which
        /// makes a relational OperatorNode throw.
        /// </summary>
        public override bool TryEvaluate(out double value)
        {
            value = _value;
            return true;
        }

        public override string NodeInfo => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    internal class ConstantIntNode : DataNode
    {
        private readonly long _value;

        public ConstantIntNode(long value) : base(NodeType.Int)
        {
            _value = value;
        }

        public override bool TryEvaluate(out long value)
        {
            value = _value;
            return true;
        }

        public override string NodeInfo => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    internal class ConstantStringNode : DataNode
    {
        private readonly string _value;

        public ConstantStringNode(string value) : base(NodeType.String)
        {
            _value = value;
        }

        public override bool TryEvaluate(out string value)
        {
            value = _value;
            return true;
        }

        /// <summary>
        /// The string is returned as stored, so a null constant gives a null NodeInfo.
        /// </summary>
        public override string NodeInfo => _value;
    }
}
