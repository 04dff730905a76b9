/*
 * Declares an operator with a settable integer value and an assignable output connector unit.
 */
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel.Operators
{
    public interface IConstant : IOperator
    {
        int Value { get; set; }
        void SetUnitForOutputConnector(IUnit unit);
    }
}
