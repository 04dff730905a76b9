/*
 * Declares an operator defined by a settable sequence of integer (x, y) data points, whose input
 * and output connector units are set separately.
 */
using System.Collections.Generic;
using Ixrano.Units.Interface;

namespace Obvavia.LanguageModel.Operators
{
    public interface IStepwiseLinearConversionOperator : IOperator
    {
        IEnumerable<(int x, int y)> DataPoints { get; set; }
        void SetInputConnectorUnit(IUnit unit);
        void SetOutputConnectorUnit(IUnit unit);
    }
}
