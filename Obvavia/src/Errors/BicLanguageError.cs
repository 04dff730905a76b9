namespace Obvavia.Errors
{
    /// <summary>
    /// A language error: its type, its error code (of the error code list of that type) and a message.
    /// </summary>
    internal class BicLanguageError : IBicLanguageError
    {
        public LanguageErrorType LanguageErrorType { get; }

        public uint ErrorCode { get; }

        public string Message { get; }

        public BicLanguageError(LanguageErrorType languageErrorType, uint errorCode, string message)
        {
            LanguageErrorType = languageErrorType;
            ErrorCode = errorCode;
            Message = message;
        }

        public bool Equals(IBicLanguageError other)
        {
            return other != null && other.LanguageErrorType == LanguageErrorType && other.ErrorCode == ErrorCode && other.Message == Message;
        }

        public override bool Equals(object obj) => obj is IBicLanguageError other && Equals(other);

        public override int GetHashCode() => (LanguageErrorType, ErrorCode, Message).GetHashCode();

        public override string ToString() => $"{LanguageErrorType} {ErrorCode}: {Message}";
    }

    /// <summary>
    /// An error of the BIC program as a whole (for example its size), not of one language item.
    /// </summary>
    internal class BicProgramError : BicLanguageError
    {
        public BicProgramError(LanguageErrorType languageErrorType, uint errorCode, string message)
            : base(languageErrorType, errorCode, message)
        {
        }
    }
}
