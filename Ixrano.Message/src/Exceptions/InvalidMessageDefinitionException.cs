/*
 * Signals an invalid message definition and keeps that definition for callers; the public
 * constructors chain to the three-argument one, which stores it.
 */
using System;

namespace Ixrano.Message.Exceptions
{
    public class InvalidMessageDefinitionException : Exception
    {
        /// <summary>
        /// Protected, so only derived types can create an instance without a definition, and
        /// InvalidMessageDefinition then stays null.
        /// </summary>
        protected InvalidMessageDefinitionException()
        {
            // Do nothing.
        }

        public InvalidMessageDefinitionException(MessageDefinition invalidMessageDefinition) : this(invalidMessageDefinition, "")
        {
            // Do nothing.
        }

        public InvalidMessageDefinitionException(MessageDefinition invalidMessageDefinition, string message) : this(invalidMessageDefinition, message, null)
        {
            // Do nothing.
        }

        public InvalidMessageDefinitionException(MessageDefinition invalidMessageDefinition, string message, Exception inner) : base(message, inner)
        {
            this.InvalidMessageDefinition = invalidMessageDefinition;
        }

        /// <summary>
        /// Get-only, so it can be set only during construction.
        /// </summary>
        public MessageDefinition InvalidMessageDefinition { get; }
    }
}
