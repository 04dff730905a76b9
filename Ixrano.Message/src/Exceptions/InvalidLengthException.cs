/*
 * Signals a value of the wrong length; every constructor chains down to base(message, inner).
 */
using System;

namespace Ixrano.Message.Exceptions
{
    public class InvalidLengthException : Exception
    {
        /// <summary>
        /// Passes an empty string, so Message is empty rather than the runtime's default text.
        /// </summary>
        public InvalidLengthException() : this("")
        {
            // Do nothing.
        }

        public InvalidLengthException(string message) : this(message, null)
        {
            // Do nothing.
        }

        public InvalidLengthException(string message, Exception inner) : base(message, inner)
        {
            // Do nothing.
        }
    }
}
