/*
 * A modal dialog that asks which of three printouts to produce. OK copies the three radio-button
 * states into public flags and sets DialogResult to true, which closes the window, so callers
 * should read the flags after ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for SelectPrintDialog.xaml
    /// </summary>
    public partial class SelectPrintDialog
    {
        public SelectPrintDialog()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing it with true turns an unset state into
            // false.
            IsConnectionChartSelected = _connectionChartRadioButton.IsChecked == true;
            IsFunctionsSelected = _functionsRadioButton.IsChecked == true;
            IsValidatechartSelected = _validateChartRadioButton.IsChecked == true;

            DialogResult = true;
        }

        public bool IsFunctionsSelected { get; set; }
        public bool IsConnectionChartSelected { get; set; }
        public bool IsValidatechartSelected { get; set; }

        private void FunctionsRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            // Nothing here disables OK again once the functions option is checked.
            _okButton.IsEnabled = true;
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
