using System;

namespace Obvavia.Errors
{
    /// <summary>
    /// Specifies the type of error that has occurred.
    /// </summary>
    [Serializable]
    public enum LanguageErrorType
    {
        /// <summary>
        /// An error that is general to all ECUs in the common Bodywork Interface language.
        /// </summary>
        CommonBicLanguage,

        /// <summary>
        /// An error that is specific to an ECU in the Bodywork Interface language.
        /// </summary>
        EcuSpecific,

        /// <summary>
        /// An error in a Bodywork Interface program that is the same regardless of which ECU 
        /// in the Suite 3.1 SL system the Bodywork Interface program is compiled for.
        /// </summary>
        CommonBicProgram,

        /// <summary>
        /// An error in a Bodywork Interface program that is specific to a certain ECU in the
        /// Suite 3.1 SL system.
        /// </summary>
        EcuSpecificBicProgram,
    }
}
