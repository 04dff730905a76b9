using System.Collections.Generic;
using Obvavia.LanguageModel;

namespace Obvavia.InternalVariables
{
    /// <summary>
    /// Represents a Database that contains all internal variables currently in use and has been declared.
    /// </summary>
    public interface IInternalVariableDatabase
    {
        /// <summary>
        /// Retrieves all internal variables currently in use.
        /// </summary>
        IEnumerable<InternalVariable> InternalVariables { get; }

        /// <summary>
        /// Dictionary of all internal variables with references to the connectors.
        /// </summary>
        IReadOnlyDictionary<InternalVariable, IEnumerable<IInternalVariableGetSet>> ItemsPerInternalVariable { get; }

        /// <summary>
        /// Add new internal variable into the database.
        /// </summary>
        /// <param name="internalVariable">Adds a new InternalVariable to the database. </param>
        void AddInternalVariable(InternalVariable internalVariable);

        /// <summary>
        /// Load internal variable database from a list.
        /// </summary>
        /// <param name="database">List of InternalVariables.</param>
        void LoadFrom(IEnumerable<InternalVariable> database);

        /// <summary>
        /// Merges the incoming list of internal variables to the database.
        /// If the newly added internal variables presentation name already exists,
        /// a new presentation name will be created to avoid duplicates.
        /// The method will return a dictionary with the new presentation names for reference.
        /// </summary>
        /// <param name="incomingInternalVariables">The incoming internal variables that will be merged in to the <see cref="InternalVariableDatabase"/></param>
        /// <returns>If a signal that has been merged and received a new name because it already existed. Then the new name will be added to this dictionary.</returns>
        IReadOnlyDictionary<string, string> MergeInternalVariableDatabase(IEnumerable<InternalVariable> incomingInternalVariables);

        /// <summary>
        /// Removes internal variable item from the database.
        /// </summary>
        /// <param name="internalVariable">The InternalVariable to remove. No items must be connected to this internal variable.</param>
        void RemoveInternalVariable(InternalVariable internalVariable);

        /// <summary>
        /// Makes a read-only version of this database.
        /// </summary>
        IReadOnlyInternalVariableDatabase AsReadonly();

        /// <summary>
        /// Make a new readonly copy of this database.
        /// </summary>
        IReadOnlyInternalVariableDatabase InternalVariableDatabaseAsShallowReadonlyCopy();

        /// <summary>
        /// Check if the new presentation name occurs in the database.
        /// </summary>
        /// <param name="newPresentationName">New presentation name to check for.</param>
        bool CheckIfPresentationNameAreTaken(string newPresentationName);

        /// <summary>
        ///     Create a unique presentation name based on what names are taken.
        ///     The new presentation name is assigned in the database or to the item already in the database.
        /// </summary>
        /// <param name="internalVariable">Presentation name to check for duplicates.</param>
        /// <param name="newPresentationName">New presentation name for the signal.</param>
        string CreateUniqueVersionOfPresentationName(InternalVariable internalVariable, string newPresentationName);

        /// <summary>
        /// Updates the internal variable to a new name.
        /// </summary>
        /// <param name="internalVariable">The internal variable to rename.</param>
        /// <param name="newPresentationName">The name to rename to.</param>
        /// <returns>Renamed internal variable item.</returns>
        InternalVariable UpdateInternalVariablePresentationName(InternalVariable internalVariable, string newPresentationName);
    }
}
