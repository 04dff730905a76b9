/*
 * Thrown when a compiled BIC program does not fit in the program memory of the control unit.
 */
using System;

namespace Ixrano.RALSAVIA.Application
{
    public class ProgramTooLargeException : Exception
    {
        public ProgramTooLargeException(string message) : base(message)
        {
        }
    }
}
