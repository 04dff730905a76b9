/*
 * Lets the user type or paste a BIC program string and hands it to the caller through
 * BicProgramString when OK is pressed.
 */
using System.Windows;

namespace Ixrano.RALSAVIA.Application
{
    public partial class ReadBicProgramDialog
    {
        public ReadBicProgramDialog()
        {
            InitializeComponent();
        }

        private void ReadBicProgramDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focus the text box on load so the user can type or paste straight away.
            ReadBicProgramTextBox.Focus();
        }

        public string BicProgramString { get; private set; }

        private void PasteButtonClick(object sender, RoutedEventArgs e)
        {
            // Replaces the whole box content with the clipboard text instead of inserting it at
            // the caret.
            ReadBicProgramTextBox.Text = Clipboard.GetText();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            BicProgramString = ReadBicProgramTextBox.Text;
            // Setting DialogResult to true closes a dialog opened with ShowDialog and makes that
            // call return true.
            DialogResult = true;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and
            // BicProgramString keeps its previous value.
            Close();
        }
    }
}
