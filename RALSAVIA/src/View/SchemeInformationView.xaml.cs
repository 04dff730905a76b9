/*
 * Code-behind for a user control that only loads its XAML-defined content, adding no event
 * handlers, state or logic of its own.
 */
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    using System.Windows;

    using Ixrano.RALSAVIA.Logic;
    using Ixrano.Taldanex.LogFramework;

    /// <summary>
    /// Interaction logic for SchemeInformationView.xaml
    /// </summary>
    public partial class SchemeInformationView : UserControl
    {
        public SchemeInformationView()
        {
            this.InitializeComponent();
        }
    }
}
