/*
 * Dialog that shows a scheme name alias for editing and returns the edited text through
 * SchemeNameAlias when OK is pressed.
 */
using System.Windows;

namespace Ixrano.RALSAVIA.Application
{
	public partial class ChangeSchemeNameDialog : Window
	{
		public ChangeSchemeNameDialog()
		{
			this.InitializeComponent();
		}

		public ChangeSchemeNameDialog(string schemeNameAlias)
		{
			this.InitializeComponent();

			this.Owner = System.Windows.Application.Current.MainWindow;

			this.newSchemeNameAliasTextBox.Text = schemeNameAlias;
			this.newSchemeNameAliasTextBox.Focus();
			this.newSchemeNameAliasTextBox.SelectAll();
		}

		private void ChangeSchemeNameDialog_OnLoaded(object sender, RoutedEventArgs e)
		{
			// Focus is requested again here because the box is not yet shown when the constructor
			// asks for it.
			this.newSchemeNameAliasTextBox.Focus();
		}

		public string SchemeNameAlias
		{
			get;
			private set;
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			this.SchemeNameAlias = this.newSchemeNameAliasTextBox.Text;
			// Setting DialogResult closes a window opened with ShowDialog; on Cancel,
			// SchemeNameAlias stays null.
			this.DialogResult = true;
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
