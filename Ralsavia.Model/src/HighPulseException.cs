/*
 * Declares a parameterless exception type that carries no message, data or inner exception.
 */
using System;

namespace Ralsavia.Model
{
    public class HighPulseException : Exception
    {
        public HighPulseException() { }
    }
}
