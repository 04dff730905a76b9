using Ixrano.RALSAVIA.Infrastructure;
using System.Linq.Expressions;

namespace Ixrano.RALSAVIA.Logic
{
  /// <summary>
  /// Defines the different types of notification messages that the there is available
  /// </summary>
  public enum TypeOfNotification
  {
    /// <summary>
    /// Signifies that the pin has been added or removed from the equipment outsude the outer bounds.
    /// </summary>
    PinOutOfBounds,

    /// <summary>
    /// Signifies that something went wrong while trying to perform an action.
    /// </summary>
    ActionError,

    /// <summary>
    /// Signifies that something of interest has happened and that the element
    /// should be somehow visualized to make it visually apparent to the user.
    /// </summary>
    VisualizeElement
  }
}
