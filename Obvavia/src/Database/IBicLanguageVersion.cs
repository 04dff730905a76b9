using Obvavia.LanguageModel;

namespace Obvavia.Database
{
    /// <summary>
    /// Represents a Bodywork Interface Language version.
    /// A Bodywork Interface Language version provides instructions
    /// for how a Bodywork Interface Configuration is to be interpreted.
    /// Examples of instructions are:
    /// * The set of compilable items that defines a program,
    /// * Each compilable item's mathematical and logical properties,
    /// * How many connectors that a certain compilable item type has,
    /// * etc.
    /// </summary>
    internal interface IBicLanguageVersion
    {
        /// <summary>
        /// Retrieves the version number of this Bodywork Interface Language version
        /// as a string according to the X.Y.Z format.
        /// </summary>
        string LanguageVersion { get; }

        /// <summary>
        /// Retrieves the data of all operators in this ECU.
        /// </summary>
        IOperator[] GetAvailableOperators();
    }
}
