/*
 * Exception type whose only constructor requires both a message and the causing exception.
 */
using System;

namespace Obvavia.SignalConfig
{
    public class ObvaviaJsonParserException : Exception
    {
        public ObvaviaJsonParserException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
