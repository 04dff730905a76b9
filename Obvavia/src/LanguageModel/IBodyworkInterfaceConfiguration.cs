using Obvavia.Errors;
using Obvavia.Graph;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Represents a Bodywork Interface Configuration.
    /// </summary>
    public interface IBodyworkInterfaceConfiguration : IErrorInformation
    {
        /// <summary>
        /// Retrieves an array of all schemas in this Bodywork Interface Configuration.
        /// </summary>
        ISchema[] Schemas { get; }

        /// <summary>
        /// Creates a new schema object and inserts it into this Bodywork Interface Configuration.
        /// </summary>
        /// <returns>The new schema.</returns>
        ISchema CreateAndAddSchema();

        /// <summary>
        /// Removes a schema object from this Bodywork Interface Configuration.
        /// </summary>
        /// <param name="schema">The schema that is to be removed.</param>
        bool RemoveSchema(ISchema schema);

        /// <summary>
        /// Removes all schema objects from this Bodywork Interface Configuration.
        /// </summary>
        void ClearAll();
    }
}
