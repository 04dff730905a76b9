using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for LibraryView.xaml
    /// </summary>
    public partial class LibraryView : UserControl
    {
        public LibraryView()
        {
            this.InitializeComponent();
        }

    }
}
