using System;
namespace Ixrano.RALSAVIA.Logic.UIItems
{
  /// <summary>
  /// Defines the event handler for expanded function objects.
  /// </summary>
  /// <param name="sender">The object that raised the event</param>
  /// <param name="e">The event args.</param>
  public delegate void ExpandedFunctionObjectEventHandler(object sender, EventArgs e);
}
