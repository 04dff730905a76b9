/*
 * Thrown when the signal configurations of a compiled BIC program do not fit in the memory the
 * control unit has for them.
 */
using System;

namespace Ixrano.RALSAVIA.Application
{
    public class SignalConfigurationsTooLargeException : Exception
    {
        public SignalConfigurationsTooLargeException(string message) : base(message)
        {
        }
    }
}
