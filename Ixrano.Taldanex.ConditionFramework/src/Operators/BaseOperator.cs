/*
 * Defines the operators an OperatorNode applies. Each carries its display symbol as NodeInfo,
 * reports through IsLogical whether it takes bools, and implements Apply on two terms. Relational
 * operators take IComparable terms and turn term1.CompareTo(term2) into a bool, so both terms must
 * share a runtime type. Logical operators take bools, and LogicalNot ignores its second term,
 * which is why a unary node passing false still works.
 */
using System;

namespace Ixrano.Taldanex.ConditionFramework.Operators
{
    /// <summary>
    /// IOperator&lt;T&gt; carries the typed Apply, and the non-generic IOperator is the form
    /// OperatorNode stores and casts back to LogicalOperator or RelationalOperator.
    /// </summary>
    internal abstract class BaseOperator<T>: IOperator<T>, IOperator
    {
        private readonly string _nodeInfo;

        protected BaseOperator(string nodeInfo)
        {
            _nodeInfo = nodeInfo;
        }

        public string NodeInfo => _nodeInfo;
        public abstract bool IsLogical();
        public abstract bool Apply(T term1, T term2);
    }

    /// <summary>
    /// The built-in numeric CompareTo(object) throws ArgumentException when the argument has
    /// another type, such as a long term compared with an int term. A null term1 throws
    /// NullReferenceException.
    /// </summary>
    internal abstract class RelationalOperator : BaseOperator<IComparable>
    {
        protected RelationalOperator(string nodeInfo) : base(nodeInfo) { }
        public override bool IsLogical() { return  false; }
    }

    internal class RelationEqual : RelationalOperator
    {
        public RelationEqual() : base("=") { }
        /// <summary>
        /// Double.CompareTo treats NaN as equal to NaN, so two NaN floats compare equal here,
        /// unlike with the == operator.
        /// </summary>
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) == 0; }
    }

    internal class RelationLess : RelationalOperator
    {
        public RelationLess() : base("<") { }
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) < 0; }
    }

    internal class RelationLessEqual : RelationalOperator
    {
        public RelationLessEqual() : base("<=") { }
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) <= 0; }
    }

    internal class RelationGreater : RelationalOperator
    {
        public RelationGreater() : base(">") { }
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) > 0; }
    }

    internal class RelationGreaterEqual : RelationalOperator
    {
        public RelationGreaterEqual() : base(">=") { }
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) >= 0; }
    }

    internal class RelationNotEqual : RelationalOperator
    {
        public RelationNotEqual() : base("!=") { }
        public override bool Apply(IComparable term1, IComparable term2) { return term1.CompareTo(term2) != 0; }
    }

    /**
     * Logical operators operate on data of type bool.
     */
    internal abstract class LogicalOperator : BaseOperator<bool>
    {
        protected LogicalOperator(string nodeInfo): base(nodeInfo) { }

        public override bool IsLogical() { return true; }
    }

    internal class LogicalAnd : LogicalOperator
    {
        public LogicalAnd() : base("and") { }
        /// <summary>
        /// When applied by a unary node, which passes false as term2, this always yields false.
        /// </summary>
        public override bool Apply(bool term1, bool term2) { return term1 && term2; }
    }

    internal class LogicalOr : LogicalOperator
    {
        public LogicalOr() : base("or") { }
        /// <summary>
        /// When applied by a unary node, this returns term1 unchanged.
        /// </summary>
        public override bool Apply(bool term1, bool term2) { return term1 || term2; }
    }

    internal class LogicalNot : LogicalOperator
    {
        public LogicalNot() : base("not") { }
        /// <summary>
        /// Only term1 is used. For example, Apply(true, false) gives false, and the second argument
        /// never changes the result.
        /// </summary>
        public override bool Apply(bool term1, bool term2) { return !term1; }
    }
}
