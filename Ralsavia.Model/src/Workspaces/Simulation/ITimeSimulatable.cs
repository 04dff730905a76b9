using Ralsavia.Model.Simulation.Algorithms;
using Ixrano.Units;

namespace Ralsavia.Model.Workspaces.Simulation
{
    /// <summary>
    /// A schematic that needs to simulate time
    /// </summary>
    public interface ITimeSimulatable : ISchematic
    {
        /// <summary>
        /// Gets or sets the simulation tick size.
        /// </summary>
        /// <value>
        /// The simulation tick size.
        /// </value>
        Measure SimulationTickSize { get; set; }

        /// <summary>
        /// Gets a value indicating whether this schematic object runs indefinitely especially with a timer etc.
        /// </summary>
        /// <value>
        /// <c>true</c> if runs infinitely; otherwise, <c>false</c>.
        /// </value>
        bool RunsInfinitely { get; }

        /// <summary>
        /// Resets the connector state
        /// </summary>
        /// <param name="schemaState">State of the schema.</param>
        void Reset(SchemaState schemaState);

        bool OutputFlanked(SchemaState schemaState);
    }
}
