/*
 * Raised when the project XML has no program identifier element; during loading it reaches callers
 * wrapped inside FileHandlerException.
 */
using System;

namespace Ixrano.RALSAVIA.FileHandler
{
    /// <summary>
    /// Thrown in case the program identifier is missing in the project file.
    /// </summary>
    /// <remarks>Possibly manipulated zbic file</remarks>
    [Serializable]
    public class ProgramIdentifierMissingException:Exception
    {
        public ProgramIdentifierMissingException(string message) : base(message) { }
    }
}
