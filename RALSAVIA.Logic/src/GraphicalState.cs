namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the simulation state
  /// </summary>
  public enum GraphicalState
  {
    /// <summary>
    /// Signifies that the state is not available (grey).
    /// </summary>
    NotActive,

    /// <summary>
    /// Signifies that the state is active (green).
    /// </summary>
    Active,

    /// <summary>
    /// Signifies that the state is N/A (black).
    /// </summary>
    NotAvailable,

    /// <summary>
    /// Signifies that the state is an error.
    /// </summary>
    Error,

    /// <summary>
    /// Signifies that the state is a pulse state.
    /// </summary>
    PulseState,
  }
}
