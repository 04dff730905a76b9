using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for ModeListView.xaml
    /// </summary>
    public partial class ModeListView : UserControl
    {
        public ModeListView()
        {
            this.InitializeComponent();
        }
    }
}
