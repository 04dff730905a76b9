using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// Indicates possible connection signal types for a specific connector. Used to limit connections
    /// of a connector to another connector's possible signal type.
    /// </summary>
    [Serializable]
    public enum PossibleSignalType
    {
        /// <summary>
        /// Represents any type.
        /// </summary>
        Any,

        /// <summary>
        /// Represents digital signal types.
        /// </summary>
        Digital,

        /// <summary>
        /// Represents instrument signal types.
        /// </summary>
        Instrument,

        /// <summary>
        /// Represents analog signal types.
        /// </summary>
        Analogue,

        /// <summary>
        /// Represents digital or instrument signal types.
        /// </summary>
        DigitalOrInstrument,

        /// <summary>
        /// Represents digital or analog signal types.
        /// </summary>
        DigitalOrAnalogue,

        /// <summary>
        /// Represents potentiometer signal types.
        /// </summary>
        Potentiometer
    }
}
