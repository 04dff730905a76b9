namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the possible simulation states.
  /// </summary>
  public enum SimulationState
  {
    /// <summary>
    /// Signifies that the simulation is not running.
    /// </summary>
    NotRunning,

    /// <summary>
    /// Signifies that the simulation is running.
    /// </summary>
    Running,

    /// <summary>
    /// Signifies that the simulation is paused.
    /// </summary>
    Paused,
    Completed
  }
}
