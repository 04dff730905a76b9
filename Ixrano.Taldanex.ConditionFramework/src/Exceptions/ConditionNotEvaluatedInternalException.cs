/*
 * Thrown by ConditionTree.Evaluate when the root node cannot produce a value. Condition.Evaluate
 * then wraps it.
 */
using System;

namespace Ixrano.Taldanex.ConditionFramework.Exceptions
{
    public class ConditionNotEvaluatedInternalException : Exception
    {
        public ConditionNotEvaluatedInternalException(string message, Exception e) : base(message, e)
        {
        }
        public ConditionNotEvaluatedInternalException(string message) : base(message)
        {
        }
    }
}
