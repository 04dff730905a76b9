using System.Collections.Generic;
using Obvavia.LanguageModel;

namespace Obvavia.InternalVariables
{
    /// <summary>
    /// Interface for read only of an InternalVariableDatabase.
    /// </summary>
    public interface IReadOnlyInternalVariableDatabase
    {
        /// <summary>
        /// All InternalVariables in the database.
        /// </summary>
        IEnumerable<InternalVariable> InternalVariables { get; }

        /// <summary>
        /// Dictionary with all InternalVariables and all IInternalVariableGetSets that uses them. 
        /// </summary>
        IReadOnlyDictionary<InternalVariable, IEnumerable<IInternalVariableGetSet>> ItemsPerInternalVariable { get;  }
    }
}
