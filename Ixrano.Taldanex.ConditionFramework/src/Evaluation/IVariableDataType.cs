/*
 * Extends the variable contract so that each variable also reports its data type.
 */
using Ixrano.Taldanex.Infrastructure.Conditions;
using static Ixrano.Taldanex.Infrastructure.IGDT;

namespace Ixrano.Taldanex.ConditionFramework.Evaluation
{
    internal interface IVariableDataType : IVariable
    {
        DataType DataType { get; }
    }
}
