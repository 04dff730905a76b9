namespace Obvavia.Graph
{
    /// <summary>
    /// Indicates the usage of a specific connector, when the connector is connected.
    /// </summary>
    public enum ConnectorUsage
    {
        /// <summary>
        /// Use this connection as set input for a flipflop.
        /// </summary>
        Set,

        /// <summary>
        /// Use this connection as a reset input for a flipflop.
        /// </summary>
        Reset,

        /// <summary>
        /// Use this connection as a time input for a timer.
        /// For example, it's used for a pulse width input for a pulse generator.
        /// </summary>
        Time,

        /// <summary>
        /// Used as an input for a side select operator, means lefthand side.
        /// </summary>
        Left,
        /// <summary>
        /// Used as an input for a side select operator, means righthand side.
        /// </summary>
        Right,

        /// <summary>
        /// Use this connection as an input for a pulse generator.
        /// Tell pulse generator to use this as duty cycle input.
        /// </summary>
        DutyCycle,

        /// <summary>
        /// Use this connection as an input for a pulse generator.
        /// Tell pulse generator to use this as duty frequency input.
        /// </summary>
        Frequency,

        /// <summary>
        /// No specified usage, assume that this connection will be used in a natural way by the receiving object.
        /// </summary>
        Implied,

        /// <summary>
        /// Used as a select input for a switch, so that the operator can decide which connection to be used.
        /// </summary>
        Select,

        /// <summary>
        /// Used as a default to connect for a switch, so that the operator can switch if some conditions aren't met.
        /// </summary>
        Default,

        /// <summary>
        /// Used as a sample input for a sample and hold switch, so that the operator can decide which real time value to be used.
        /// </summary>
        Sample,

        /// <summary>
        /// Used as a true case for select input for a switch (when select is true).
        /// </summary>
        TrueCase,

        /// <summary>
        /// Used as a false case for select input for a switch (when select is false).
        /// </summary>
        FalseCase
    }
}
