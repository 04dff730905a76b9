/*
 * Raised when a loaded zbic archive's program text carries a different GUID than the project XML
 * records; it reaches callers of the load methods unwrapped.
 */
using System;

namespace Ixrano.RALSAVIA.FileHandler
{
    /// <summary>
    /// Thrown in case the program identifier in the bic_program is different 
    /// to the one in the project file.
    /// </summary>
    /// <remarks>Possibly manipulated zbic file</remarks>
    [Serializable]
    public class ProgramIdentifierMismatchException:Exception
    {
        public ProgramIdentifierMismatchException(string message) : base(message) { }
    }
}
