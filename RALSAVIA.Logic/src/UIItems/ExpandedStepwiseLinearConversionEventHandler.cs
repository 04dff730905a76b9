using System;
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    /// <summary>
    /// Defines the event handler for expanding and contracting stepwise linear conversions.
    /// </summary>
    /// <param name="sender">The object that raised the event</param>
    /// <param name="e">The event args.</param>
    public delegate void ExpandedStepwiseLinearConversionEventHandler(object sender, EventArgs e);
}
