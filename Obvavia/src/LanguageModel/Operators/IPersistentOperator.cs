/*
 * Declares an operator whose persistence is read and set through one boolean flag.
 */
using Obvavia.Graph;

namespace Obvavia.LanguageModel.Operators
{
    public interface IPersistentOperator : IOperator
    {
        bool IsPersistent { get; set; }
    }
}
