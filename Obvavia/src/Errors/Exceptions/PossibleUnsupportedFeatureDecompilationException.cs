using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when a program of a partly supported language version could not be decompiled, likely since it uses a feature that is not supported.
    /// </summary>
    [Serializable]
    public class PossibleUnsupportedFeatureDecompilationException : DecompilationException
    {
        public PossibleUnsupportedFeatureDecompilationException(DecompilationException innerException)
            : base(innerException.Message, innerException.IndexInProgram, innerException)
        {
        }
    }
}
