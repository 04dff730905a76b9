using System;

using Obvavia.Errors;

namespace Ralsavia.Model.Design
{
    /// <summary>Represents exceptions that can occur when eg calling BR library functions</summary>
    public class DesignException : Exception
    {
        internal DesignException(IBicLanguageError error) : base(error.Message)
        {
            BicErrorType = error.LanguageErrorType.ToString();
            BicErrorCode = error.ErrorCode;
        }

        /// <summary>Gets an error code, in case the error was initiated in the BR library</summary>
        public uint BicErrorCode { get; }

        /// <summary>Gets the type of BIC error if the error stemmed from BIC</summary>
        public string BicErrorType { get; }
    }
}
