using System;

namespace Obvavia.LanguageModel
{
    /// <summary>
    /// Specifies the type of input that is provided by the compilable item.
    /// </summary>
    [Serializable]
    public enum InputType
    {
        /// <summary>
        /// Represents a input pin.
        /// </summary>
        InputPin,

        /// <summary>
        /// Represents a information signal.
        /// </summary>
        InformationSignal,

        /// <summary>
        /// Represents an unknown input.
        /// </summary>
        UnknownInput,

        /// <summary>
        /// Represents a message from XBR to the instruments/temps.
        /// </summary>
        MessageInput,

        /// <summary>
        /// Represents a signal from a different BIC program.
        /// </summary>
        InternalVariableGetSignal
    }
}
