namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Specifies the activated switch contact if any.
  /// </summary>
  public enum SwitchActivation
  {
    /// <summary>
    /// Specifies that the "out" contact is active when the switch is on. (makes contact between "Com" & "out")
    /// </summary>
    ActiveHigh,

    /// <summary>
    /// Specifies that the "com" contact is active when the switch is on (makes contact between "Com" & "com").
    /// </summary>
    ActiveLow,

    /// <summary>
    /// Specifies that neither the contacts are active when the switch is on. (there is no contact between "Com" and "out" or "com")
    /// </summary>
    NotApplicable

  }
}
