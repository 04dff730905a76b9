using System.Collections.Generic;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.Message;
using Obvavia.Errors;

namespace Ixrano.RALSAVIA.Logic.Interface
{
  /// <summary>
  /// Defines errors that are connected to a certain BS element (like function objects, grids, wires).
  /// </summary>
  public interface IErrorData
  {
    /// <summary>
    /// Gets a string which is ready to the UI.
    /// </summary>
    string PresentationText { get; }

    /// <summary>
    /// Returns a list of errors that are associated with this BS element.
    /// </summary>
    /// <returns>List of errors that are associated with this BS element.</returns>
    List<IBicLanguageError> GetErrors();

    /// <summary>
    /// Triggers the notification to visualize the BS element that is associated with this errors.
    /// </summary>
    void TriggerNotificationOnAffectedItem();
  }
}
