/*
 * A small dialog for the write-to-ECU mode: the user picks a project file with Browse, and Write
 * hands its path to RalsaviaManager.WriteProjectFileToEcu.
 */
namespace Ixrano.RALSAVIA.Application
{
    #region using directives

    using System.Windows;

    using Microsoft.Win32;

    using Ixrano.RALSAVIA.Infrastructure;

    #endregion

    /// <summary>
    /// Replace program in ECU window
    /// </summary>
    public partial class ReplaceProgramInEcuSimple : Window
    {
        /// <summary>
        /// Empty until a file is picked in the browse dialog.
        /// </summary>
        private string _projectFilePath;
        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceProgramInEcuSimple"/> class.
        /// </summary>
        public ReplaceProgramInEcuSimple()
        {
            InitializeComponent();
            _projectFilePath = string.Empty;
        }

        /// <summary>
        /// Writes the selected project file to the ECU
        /// </summary>
        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog stays open after a plain write or a refused one; it closes when
            // validation was overridden and the editor took over, or when ModeHandler already
            // holds TaskExecuted.
            if (RalsaviaManager.Instance.WriteProjectFileToEcu(_projectFilePath) || ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.TaskExecuted)
            {
                Close();
            }
        }

        /// <summary>
        /// Locate Project file
        /// </summary>
        private void LocateFileClick(object sender, RoutedEventArgs e)
        {
            string projectsPath = CommonPaths.ProjectFilesPath;

            // Configure open file dialog box
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".bic";
            dlg.Filter = "BIC Project files (.bic)|*.bic|All files (*.*)|*.*";
            dlg.InitialDirectory = projectsPath;
            // RestoreDirectory puts the process current directory back after the dialog closes.
            dlg.RestoreDirectory = true;

            // Owned by Application.Current.MainWindow, which StartMode sets to this window in
            // write mode; any result other than true keeps the previous path.
            bool? result = dlg.ShowDialog(Application.Current.MainWindow);
            if (result == true)
            {
                _projectFilePath = dlg.FileName;
                _projectFilePathText.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Closes the window
        /// </summary>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
