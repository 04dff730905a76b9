/*
 * Defines the event data for a changed UI item. It derives from EventArgs, and its constructor
 * takes the item but keeps nothing from it, so the class itself adds no data beyond what the base
 * EventArgs carries.
 */
namespace Ixrano.RALSAVIA.Logic.UIItems
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Obvavia.Graph;
    using Obvavia.LanguageModel;
    using Obvavia.LanguageModel.Operators;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
    using Ixrano.Units;

    /// <summary>
    /// Event data for a changed UI item.
    /// </summary>
    public class UIItemChangedEventArgs : EventArgs
    {
        public UIItemChangedEventArgs(UIItem sender)
        {
        }
    }
}
