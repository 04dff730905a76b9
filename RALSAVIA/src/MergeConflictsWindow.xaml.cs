/*
 * A dialog whose conflict list and path text are laid out in XAML; its code only loads that layout
 * and closes the window when Close is pressed.
 */
namespace Ixrano.RALSAVIA.Application
{
    #region using directives

    using System.Windows;

    using Ixrano.RALSAVIA.Infrastructure;

    #endregion

    /// <summary>
    /// Interaction logic for MergeConflictsWindow.xaml
    /// </summary>
    public partial class MergeConflictsWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MergeConflictsWindow"/> class.
        /// </summary>
        public MergeConflictsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Button_On Click
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
