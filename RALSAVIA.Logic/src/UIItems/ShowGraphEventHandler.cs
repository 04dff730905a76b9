using System;
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// Defines the event handler for showing graphs.
    /// </summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">The event args.</param>
    public delegate void ShowGraphEventHandler(object sender, EventArgs e);
}
