namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the possible locations for connectors relative to its function object
  /// </summary>
  public enum FunctionConnectorLocation
  {
    /// <summary>
    /// Specifies that the connector is inside the function object
    /// </summary>
    Inside,

    /// <summary>
    /// Specifies that the connector is ouside the function object
    /// </summary>
    Outside,
  }
}
