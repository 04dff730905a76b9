using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Specifies the type of language item.
    /// </summary>
    [Serializable]
    public enum LanguageItemType
    {
        /// <summary>
        /// Represents a operator.
        /// </summary>
        Operator,

        /// <summary>
        /// Represents a input.
        /// </summary>
        Input,

        /// <summary>
        /// Represents a output.
        /// </summary>
        Output,

        /// <summary>
        /// Represents a function object.
        /// </summary>
        FunctionObject,

        /// <summary>
        /// Doesn't represent anything, allowing for a greater flexibility.
        /// </summary>
        Placeholder,
    }
}
