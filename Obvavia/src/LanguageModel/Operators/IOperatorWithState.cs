/*
 * Declares a stateful operator with a read-only Id, which the byte type limits to 0–255.
 */
namespace Obvavia.LanguageModel.Operators
{
    public interface IOperatorWithState : IOperator
    {
        byte Id { get; }
    }
}
