namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the states of saying if it is allowed to add an output
  /// </summary>
  public enum OutputAllowedToBeAdded
  {
    /// <summary>
    /// Signifies that it is allowed to add an output
    /// </summary>
    Yes,

    /// <summary>
    /// Signifies that it is not allowed to add output if it will produce more than one output cable.
    /// </summary>
    NoMultipleUse,

    /// <summary>
    /// Signifies that it is not allowed to add any more connectors.
    /// </summary>
    No
  }
}
