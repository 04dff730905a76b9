/*
 * Merges another project, a logic diagram or a signal definition file into the current project and
 * reports the outcome to the user. The two dialog methods pick a file and pass it to the matching
 * Import method. Each Import method closes any earlier conflicts window, calls the project's merge
 * and hands the result to a result handler. For projects and logic diagrams, a successful merge
 * with conflicts opens a non-modal conflicts window; otherwise a message box reports success or
 * the reason for failure. The conflicts window is the only state kept between calls, and Dispose
 * closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Application.Interfaces;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Application
{
    public class MergeHandler : IDisposable, IImportToProject
    {
        /// <summary>
        /// Holds the conflicts window while it is open; its Closed handler resets this to null, so
        /// at most one exists and a closed window is never closed again.
        /// </summary>
        private MergeConflictsWindow _mergeConflictsWindow;

        private readonly Project _project;

        internal MergeHandler(Project project)
        {
            _project = project;
        }

        public void MergeProjects()
        {
            // Does nothing when no project is loaded.
            if ((_project != null) && _project.ProjectExists)
            {
                // Open a selection file dialog
                string initDirectory = CommonPaths.ProjectFilesPath;

                // Create the new Project directory, if not existing.
                Directory.CreateDirectory(initDirectory);
                OpenFileDialog openFileDialog = new OpenFileDialog
                {                   
                    DefaultExt = ".bic",
                    Filter = "BCI Project files (.bic)|*.bic|" +  "All files (*.*)|*.*",
                    InitialDirectory = initDirectory,
                    Title = Utils.GetText("MergeProjectText")
                };


                // Cancelling the dialog ends the merge without touching the project.
                if (openFileDialog.ShowDialog() == false)
                {
                    return;
                }
                ImportProjectToProject(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Closing the earlier conflicts window runs MergeConflictsWindowClosed, which clears the
        /// field before a new window may be stored in it. mergeErrorDatas receives the conflicts
        /// that the merge reports, and the handler shows them only when the merge itself succeeded.
        /// </summary>
        public void ImportProjectToProject(string filePath)
        {
            // Close window if it is already open
            _mergeConflictsWindow?.Close();

            Mouse.OverrideCursor = Cursors.Wait;


            Mouse.OverrideCursor = null;

            MergeResult mergeResult = _project.MergeProject(filePath, out List<MergeErrorData> mergeErrorDatas);
            HandleMergeResultForProject(mergeResult, filePath, mergeErrorDatas);
        }

        /// <summary>
        /// Detaches itself and clears the field, so later imports and Dispose find no window to
        /// close.
        /// </summary>
        private void MergeConflictsWindowClosed(object sender, EventArgs e)
        {
            _mergeConflictsWindow.Closed -= MergeConflictsWindowClosed;
            _mergeConflictsWindow = null;
        }

        /// <summary>
        /// The dialog starts in the folder of the last logic diagram chosen, or in the library
        /// folder when none has been chosen yet; the library folder is created first if it is
        /// missing.
        /// </summary>
        public void MergeProjectWithLogicDiagram(ProjectHandler projectHandler)
        {

            //if Logic Diagram library path Folder does not exit in the drive then, Create the new directory.
            if (!Directory.Exists(CommonPaths.LogicDiagramLibraryPath))
            {
                Directory.CreateDirectory(CommonPaths.LogicDiagramLibraryPath);
            }
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                DefaultExt = ".bicld",
                Filter = "BIC Logic diagram files (.bicld)|*.bicld|" +
                    "All files (*.*)|*.*"
            };
            // Set the initial directory to last opened directory.
            string initialDirectory = projectHandler.LatestLibraryDirectoryPath ?? CommonPaths.LogicDiagramLibraryPath;
            openFileDialog.InitialDirectory = initialDirectory;

            if (openFileDialog.ShowDialog() == true)
            {
                // After the import, the folder of the chosen file is stored on projectHandler, so
                // picking a file from Library\Sub makes the next dialog open in Library\Sub.
                ImportLogicDiagramToProject(openFileDialog.FileName);
                // Get directory path from selected file and remember it for latest saved.
                projectHandler.LatestLibraryDirectoryPath = Path.GetDirectoryName(openFileDialog.FileName);
            }
        }

        public void ImportLogicDiagramToProject(string filePath)
        {
            // Close window if it is already open
            _mergeConflictsWindow?.Close();

            Mouse.OverrideCursor = Cursors.Wait;


            Mouse.OverrideCursor = null;

            MergeResult mergeResult = _project.MergeLogicDiagram(filePath, out List<MergeErrorData> mergeErrorDatas);
            HandleMergeResultForLogicDiagram(mergeResult, filePath, mergeErrorDatas);
        }

        public void ImportSignalDefinitionsToProject(string filePath)
        {
            // Close window if it is already open
            _mergeConflictsWindow?.Close();

            Mouse.OverrideCursor = Cursors.Wait;


            Mouse.OverrideCursor = null;

            MergeResult mergeResult = _project.MergeSignalDefinitions(filePath, out List<MergeErrorData> mergeErrorDatas);

            // Signal definition results get only a plain success or failure message, never a
            // conflicts window.
            HandleMergeResultForSignalDefinitions(mergeResult);
        }

        /// <summary>
        /// Success with an empty conflict list gives a success message, while success with
        /// conflicts opens the conflicts window instead. ExportProjectProductTypeDiffers and
        /// ImportProjectProductTypeDiffers show the bus and truck product type messages.
        /// ResourceOutOfBounds appends the free digital identifier space to its text, and any other
        /// result gives the generic failure message.
        /// </summary>
        private void HandleMergeResultForProject(MergeResult mergeResult, string filePath, ICollection mergeErrorDatas)
        {
            if (mergeResult == MergeResult.Success)
            {
                if (mergeErrorDatas.Count > 0)
                {
                    // The nested initializers set Text and ItemsSource on controls the window has
                    // already built, rather than creating new ones. The conflict list itself is
                    // bound as the items source. Show is non-modal, so the user can keep working
                    // while the window is open.
                    _mergeConflictsWindow = new MergeConflictsWindow
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        _sourceProjectPath = { Text = filePath },
                        _mergeConflictsListView = { ItemsSource = mergeErrorDatas },

                    };
                    _mergeConflictsWindow.Closed += MergeConflictsWindowClosed;

                    _mergeConflictsWindow.Show();
                }
                else
                {
                    ExtendedMessageBox.SafeShow(Utils.GetText("MergeSucceddedText"), Utils.GetText("MergeSucceddedLabel"), 
                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Information);
                }
            }
            else if (mergeResult == MergeResult.ExportProjectProductTypeDiffers)
            {
                CommonInformationDialogs.ShowProductTypeDiffersInImportProjectForBusMessage();
            }
            else if (mergeResult == MergeResult.ImportProjectProductTypeDiffers)
            {
                CommonInformationDialogs.ShowProductTypeDiffersInImportProjectForTruckMessage();
            }
            else if (mergeResult == MergeResult.ResourceOutOfBounds)
            {
                // The free space is read when the message is built, after the failed merge; with
                // 12 identifiers free, the text ends in a space followed by 12.
                int availableSpace = _project.LanguageManager.Database.GetSizeOfAvailableDigitalIdentifierSpace();
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeFailedOnAvailableSizeForInternalVariablesText") + " " + availableSpace.ToString(), 
                    Utils.GetText("MergeFailedHeader"), ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);
            }
            else
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeFailedText"), Utils.GetText("MergeFailedHeader"), 
                                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }

            // Enables future project import, signal list import and logic diagram import actions
            if (_project.CurrentCanvas != null)
            {
                Utils.ChangeScheme(_project.CurrentCanvas.SchemaName);
            }
        }

        /// <summary>
        /// Follows the same outcomes as HandleMergeResultForProject, but shows the logic diagram
        /// variants of the product type messages.
        /// </summary>
        private void HandleMergeResultForLogicDiagram(MergeResult mergeResult, string filePath, ICollection mergeErrorDatas)
        {
            // Enables future project import and logic diagram import actions
            if (mergeResult == MergeResult.Success)
            {
                if (mergeErrorDatas.Count > 0)
                {
                    _mergeConflictsWindow = new MergeConflictsWindow
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        _sourceProjectPath = { Text = filePath },
                        _mergeConflictsListView = { ItemsSource = mergeErrorDatas },

                    };
                    _mergeConflictsWindow.Closed += MergeConflictsWindowClosed;
                    _mergeConflictsWindow.Show();
                }
                else
                {
                    ExtendedMessageBox.SafeShow(Utils.GetText("MergeSucceddedText"), Utils.GetText("MergeSucceddedLabel"), 
                                            ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Information);
                }
            }
            else if (mergeResult == MergeResult.ExportProjectProductTypeDiffers)
            {
                CommonInformationDialogs.ShowProductTypeDiffersInImportLogicDiagramForBusMessage();
            }
            else if (mergeResult == MergeResult.ImportProjectProductTypeDiffers)
            {
                CommonInformationDialogs.ShowProductTypeDiffersInImportLogicDiagramForTruckMessage();
            }
            else if (mergeResult == MergeResult.ResourceOutOfBounds)
            {
                int availableSpace = _project.LanguageManager.Database.GetSizeOfAvailableDigitalIdentifierSpace();
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeFailedOnAvailableSizeForInternalVariablesText") + " " + availableSpace.ToString(), 
                    Utils.GetText("MergeFailedHeader"), 
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);
            }
            else
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeFailedText"), Utils.GetText("MergeFailedHeader"), 
                                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }
            // The scheme is reapplied after every outcome, including failure, and this step is
            // skipped when no canvas is current.
            if (_project.CurrentCanvas != null)
            {
                Utils.ChangeScheme(_project.CurrentCanvas.SchemaName);
            }

        }

        /// <summary>
        /// Any result other than Success is reported with the generic failure message.
        /// </summary>
        private void HandleMergeResultForSignalDefinitions(MergeResult mergeResult)
        {
            // Enables future project import and logic diagram import actions
            if (mergeResult == MergeResult.Success)
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeSucceddedText"), Utils.GetText("MergeSucceddedLabel"), 
                                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Information);
            }
            else
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeFailedText"), Utils.GetText("MergeFailedHeader"), 
                                            ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }
            if (_project.CurrentCanvas != null)
            {
                Utils.ChangeScheme(_project.CurrentCanvas.SchemaName);
            }
        }
        /// <summary>
        /// Closing the window also runs MergeConflictsWindowClosed, which clears the field.
        /// </summary>
        public void Dispose()
        {
            _mergeConflictsWindow?.Close();
        }
    }
}
