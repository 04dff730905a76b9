/*
 * Thrown by Condition.Evaluate when the condition tree fails. It wraps the underlying exception as
 * its inner exception.
 */
using System;

namespace Ixrano.Taldanex.ConditionFramework.Exceptions
{
    public class ConditionNotEvaluatedException : Exception
    {
        public ConditionNotEvaluatedException(string message, Exception e) : base(message, e)
        {
        }
        public ConditionNotEvaluatedException(string message) : base(message)
        {
        }
    }
}
