using System;

namespace Obvavia.Graph
{
    /// <summary>
    /// Represents signal types.
    /// </summary>
    [Serializable]
    public enum SignalType
    {
        /// <summary>
        /// Represents a connectable signal type.
        /// </summary>
        Unknown,

        /// <summary>
        /// Represents a connectable signal type.
        /// </summary>
        Digital,

        /// <summary>
        /// Represents a connectable signal type.
        /// </summary>
        Instrument,

        /// <summary>
        /// Represents a connectable signal type.
        /// </summary>
        Analogue,

        /// <summary>
        /// Represents a connectable signal type.
        /// </summary>
        Potentiometer
    }
}
