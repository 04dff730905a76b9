namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the possible status of a functionobject when it tries to transfer
  /// an output to another target
  /// </summary>
  public enum FunctionObjectCreationStatus
  {
    /// <summary>
    /// Signifies that the functionobject was able to transfer the output to a new location.
    /// </summary>
    Success,
    /// <summary>
    /// Signifes that the output that the function object tries to transfer, is already in use.
    /// </summary>
    OutputAlreadyInUse,
    /// <summary>
    /// Signifies that the output of the function object doesn't operate on a multitenant basis
    /// and already has been allocated.
    /// </summary>    
    MultipleUseOutputAlreadyInUse,

  }
}
