/*
 * Code-behind for the signal configuration panel, which imports signal configuration files and
 * removes signal configuration categories. The view model is not created up front: each
 * ProjectLoaded event from the shared ProjectHandler replaces the data context with a fresh
 * SignalConfigurationViewModel, and the ViewModel property reads it back from DataContext. Removal
 * runs through a routed command binding that asks the user to confirm. Importing opens a file
 * dialog, hands the chosen file to the view model and reports success or the kind of failure in a
 * message box.
 */
using Obvavia.SignalConfig;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ixrano.RALSAVIA.Application.View
{
    using Logic.ToolBoxItems;
    using FileHandler;
    using Ixrano.RALSAVIA.Application.Commands;
    using Ixrano.RALSAVIA.Application.ViewModels;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Logic;
    using Ixrano.RALSAVIA.PresentationFramework;
    using Ixrano.Taldanex.LogFramework;

    /// <summary>
    /// Interaction logic for SignalConfigurationView.xaml
    /// </summary>
    public partial class SignalConfigurationView : UserControl
    {
        private readonly ProjectHandler _projectHandler;
        /// <summary>
        /// Null whenever DataContext is not a SignalConfigurationViewModel; in this class
        /// OnProjectLoaded is what assigns one.
        /// </summary>
        public SignalConfigurationViewModel ViewModel => DataContext as SignalConfigurationViewModel;

        public SignalConfigurationView(ProjectHandler projectHandler)
        {
            _projectHandler = projectHandler;
            InitializeComponent();
            // Subscribed after InitializeComponent, so every later project load rebuilds the view
            // model from the handler.
            _projectHandler.ProjectLoaded += OnProjectLoaded;
            CreateRemoveSignalConfigCommand();
        }

        /// <summary>
        /// Binding the routed command on this control lets invocations from its child elements
        /// bubble up to these handlers.
        /// </summary>
        private void CreateRemoveSignalConfigCommand()
        {
            var commandBinding = new CommandBinding(UserCommands.RemoveSignalConfiguration);
            commandBinding.Executed += RemoveSignalConfigExecuted;
            commandBinding.CanExecute += RemoveSignalConfigCanExecute;
            CommandBindings.Add(commandBinding);
        }

        private void RemoveSignalConfigExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter carries the category. The null-conditional keeps the prompt
            // text from throwing when the parameter is missing or of another type.
            var signalConfigCategory = e.Parameter as HierArchicalCategory;
            var result = ExtendedMessageBox.SafeShow(Utils.GetText("AskForRemovingOfSignalConfigurationText") + " " + signalConfigCategory?.CategoryText + " " + Utils.GetText("ContinuationOfQuestionToRemoveSignalConfigurationText"), Utils.GetText("AreYouSureText"), ExtendedMessageBoxButton.OkCancel, ExtendedMessageBoxImage.Question);
            if (result == ExtendedMessageBoxResult.OK)
            {
                // Deletion happens only on OK; Cancel leaves the configuration unchanged.
                ViewModel.DeleteSignalConfigCategory(signalConfigCategory);
            }
        }

        private void RemoveSignalConfigCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled, whatever its parameter.
            e.CanExecute = true;
        }

        private void OnProjectLoaded()
        {
            DataContext = new SignalConfigurationViewModel(_projectHandler);
        }

        private void GetSignalsButton_Click(object sender, RoutedEventArgs e)
        {
            ImportSignalConfigurationFromFile();
        }

        public void ImportSignalConfigurationFromFile()
        {
            // Creates the library folder if needed so that it can serve as the dialog's fallback
            // starting directory.
            if (!Directory.Exists(CommonPaths.SignalDefinitionsLibraryPath))
            {
                Directory.CreateDirectory(CommonPaths.SignalDefinitionsLibraryPath);
            }

            // Starts in the folder of the last successful import when the handler has one,
            // otherwise in the shared library folder.
            var initialDirectory = _projectHandler.LatestSignalDefinitionsDirectoryPath ?? CommonPaths.SignalDefinitionsLibraryPath;

            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = Utils.GetText("BicsdFilesText") + "|*.bicsd|" + Utils.GetText("AllFilesText") + "|*.*",
                InitialDirectory = initialDirectory
            };
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and both false and null abort the import.
            if (result != true) return;

            var fileName = openFileDialog.FileName;

            try
            {
                ViewModel.AddSignalConfigurationProjectFromFile(fileName);
                // Stored only after the view model accepted the file, so a failed import does not
                // change where the next dialog opens.
                _projectHandler.LatestSignalDefinitionsDirectoryPath = Path.GetDirectoryName(openFileDialog.FileName);
                ExtendedMessageBox.SafeShow(Utils.GetText("MergeSucceddedText"),
                    Utils.GetText("MergeSucceddedLabel"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);
            }
            catch (ObvaviaJsonParserException ex)
            {
                // The specific exceptions are caught before the general one. Parse errors and
                // checksum mismatches are logged at info level, anything else at warning level,
                // and each case shows its own message.
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(Utils.GetCompleteExceptionInfo(ex));
                ExtendedMessageBox.SafeShow(Utils.GetText("UnexpectedSignalConfigurationProjectParsingErrorText"),
                    Utils.GetText("CouldNotImportSignalConfigurationHeader"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);
            }
            catch (SignalConfigurationTamperedWithException ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(Utils.GetCompleteExceptionInfo(ex));
                ExtendedMessageBox.SafeShow(Utils.GetText("InvalidChecksumOfSignalConfigurationText"),
                    Utils.GetText("CouldNotImportSignalConfigurationHeader"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Warning);
            }
            catch (Exception ex)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(Utils.GetCompleteExceptionInfo(ex));
                ExtendedMessageBox.SafeShow(Utils.GetText("CouldNotImportSignalConfigurationText"),
                    Utils.GetText("CouldNotImportSignalConfigurationHeader"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Warning);
            }
        }
    }
}
