namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Specifies whether the equipment is availiable or not availiable in the active configuration.
  /// </summary>
  public enum AvailiableInConfiguration
  {
    /// <summary>
    /// Signifies that the variant is availiable in the currently active configuration.
    /// </summary>
    Availiable,

    /// <summary>
    /// Signifies that the variant is not availiable in the currently active configuration.
    /// </summary>
    NotAvailiable

  }
}
