namespace Ralsavia.Model.Simulation.Algorithms
{
    /// <summary>
    /// Determines in what order the connect map should be built.
    /// </summary>
    internal enum VisitOrder
    {
        /// <summary>
        /// No build is required, map is complete.
        /// </summary>
        None,

        /// <summary>
        /// Map is built by visiting inputs first.
        /// </summary>
        Input,

        /// <summary>
        /// Map is built by visiting outputs first.
        /// </summary>
        Output,

        /// <summary>
        /// This means do not know what direction to go.
        /// </summary>
        Any
    }
}
