using System.Windows;
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for ModeView.xaml
    /// </summary>
    public partial class ModeView : UserControl
    {
        public ModeView()
        {
            this.InitializeComponent();
        }
    }
}
