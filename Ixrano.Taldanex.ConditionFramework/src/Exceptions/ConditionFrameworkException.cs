/*
 * Base exception type with message-only and message-plus-inner constructors. VariableStringNode
 * catches it to report a failed read instead of propagating it.
 */
using System;

namespace Ixrano.Taldanex.ConditionFramework.Exceptions
{
    public class ConditionFrameworkException : Exception
    {
        public ConditionFrameworkException(string message, Exception e) : base(message, e)
        {
        }
        public ConditionFrameworkException(string message) : base(message)
        {
        }
    }
}
