using System;

namespace Ixrano.Units.Interface
{
    /// <summary>
    /// Exception thrown when there is an arithmetic error in the <see cref="Fraction"/> class.
    /// </summary>
    public class FractionException : Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FractionException() { }
        /// <summary>
        /// Constructor that passes a descriptive message to the base <see cref="Exception"/> class.
        /// </summary>
        /// <param name="message">Descriptive message.</param>
        public FractionException(string message) : base(message) { }
        /// <summary>
        /// Constructor that passes a descriptive message and inner <see cref="Exception"/> to the base class.
        /// </summary>
        /// <param name="message">Descriptive message.</param>
        /// <param name="innerException">Underlying <see cref="Exception"/>.</param>
        public FractionException(string message, Exception innerException) : base(message, innerException) { }
    }
}
