using System.Windows;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for SelectVehicleView.xaml
    /// </summary>
    public partial class SelectVehicleView : Window
    {
        public SelectVehicleView()
        {
            InitializeComponent();
        }
    }
}
