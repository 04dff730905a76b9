/*
 * Declares an operator carrying a settable sequence of integer data points.
 */
using System.Collections.Generic;

namespace Obvavia.LanguageModel.Operators
{
    public interface IAnalogueSwitchOperator : IOperator
    {
        IEnumerable<int> DataPoints { get; set; }
    }
}
