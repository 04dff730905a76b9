using System;

namespace Obvavia.Errors.Exceptions
{
    /// <summary>
    /// Thrown when a BIC program can not be decompiled; tells where in the program it stopped.
    /// </summary>
    [Serializable]
    public class DecompilationException : Exception
    {
        public int IndexInProgram { get; }

        public DecompilationException(string message, int indexInProgram)
            : base(message)
        {
            IndexInProgram = indexInProgram;
        }

        public DecompilationException(string message, int indexInProgram, Exception innerException)
            : base(message, innerException)
        {
            IndexInProgram = indexInProgram;
        }
    }
}
