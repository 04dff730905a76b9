using System;

namespace Obvavia.Errors
{
    /// <summary>
    /// Represents a error that can be reported by the Bodywork Interface Compiler and Language Manager.
    /// </summary>
    public interface IBicLanguageError : IEquatable<IBicLanguageError>
    {
        /// <summary>
        /// The type of language error this is.
        /// </summary>
        LanguageErrorType LanguageErrorType { get; }

        /// <summary>
        /// The error code of this error. Use this to decide how to handle the error
        /// in a user friendly way.
        /// Do not use the ToString or the Message member to determine which error that occurred
        /// since that text might change at anytime.
        /// </summary>
        uint ErrorCode { get; }

        /// <summary>
        /// This text is not user friendly beyond giving the user an indication of the nature of the error.
        /// The text may need to be replaced and formatted according to the context
        /// we want to display it in.
        /// </summary>
        string Message { get; }
    }
}
