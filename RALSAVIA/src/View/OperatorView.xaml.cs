using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for OperatorView.xaml
    /// </summary>
    public partial class OperatorView : UserControl
    {
        public OperatorView()
        {
            this.InitializeComponent();
        }
    }
}
