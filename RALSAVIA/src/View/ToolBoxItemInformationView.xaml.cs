/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent, adding no state, events or logic of its own.
 */
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    using System.Windows;

    using Ixrano.RALSAVIA.Logic.ToolBoxItems;
    using Ixrano.Taldanex.LogFramework;

    /// <summary>
    /// Interaction logic for ToolBoxItemInformationView.xaml
    /// </summary>
    public partial class ToolBoxItemInformationView : UserControl
    {
        public ToolBoxItemInformationView()
        {
            this.InitializeComponent();
        }
    }
}
