/*
 * Writes the current project, compiled to a BIC program, to the connected ECU and reports the
 * outcome in dialogs. WriteBicProgramToEcu runs guard checks, compiles and size-checks the
 * program, offers a backup, saves, gathers FID items, and passes the program to the diagnostic
 * dispatcher. Constructor-subscribed events feed CallBackEvent, which drives the modal progress
 * dialog from FlashProgress and sets _writeToEcuSucceeded, read after the dialog closes. On
 * success, scheme indexes are renumbered, a copy is saved under common application data, and the
 * project is uploaded in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Linq;
using Obvavia;
using Obvavia.Errors.Exceptions;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Product;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.DiagnosticInterface;
using Ixrano.Taldanex.Infrastructure;
using Ixrano.Taldanex.LogFramework;
using Ixrano.RALSAVIA.Communication.Exceptions;
using UploadBicProjectResult = Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic.UploadBicProjectResult;
using ProgressResult = Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic.ProgressResult;

namespace Ixrano.RALSAVIA.Application
{
    public class WriteBicProgramHandler
    {
        #region Fields

        /// <summary>
        /// Set by FlashProgress just before the dialog is shown, read under the lock by
        /// CallBackEvent, and cleared once the dialog closes, so that progress events outside a
        /// write are dropped.
        /// </summary>
        private ProgressBar _progressBar;

        /// <summary>
        /// Reset to false before every write, and changed only by CallBackEvent on a Failed or
        /// Succedded result. If no final result arrives before the dialog closes, it stays false
        /// and the post-write steps are skipped.
        /// </summary>
        private bool _writeToEcuSucceeded;

        #endregion

        #region Constructors

        /// <summary>
        /// The handler stays subscribed for its whole lifetime. While no flash dialog exists,
        /// CallBackEvent returns early and CloseFlashDialog finds nothing to update, so stray
        /// events have no visible effect.
        /// </summary>
        internal WriteBicProgramHandler(Project project, ProjectHandler projectHandler, IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher, RalsaviaManager ralsaviaManager, ICheckInternet checkInternet)
        {
            Project = project;
            DiagnosticCommunicationDispatcher = diagnosticCommunicationDispatcher;
            RalsaviaManager = ralsaviaManager;
            ProjectHandler = projectHandler;
            CheckInternet = checkInternet;

            DiagnosticCommunicationDispatcher.ProgressCallBackEvent += CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent += CommunicationFaultedEvent;
        }

        /// <summary>
        /// Detaches the two handlers that the constructor attached, when the object is finalized.
        /// </summary>
        ~WriteBicProgramHandler()
        {
            DiagnosticCommunicationDispatcher.ProgressCallBackEvent -= CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent -= CommunicationFaultedEvent;
        }

        #endregion

        #region Properties

        private Project Project { get; }

        private IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; }

        private RalsaviaManager RalsaviaManager { get; }

        private ProjectHandler ProjectHandler { get; }

        /// <summary>
        /// Optional. When it is null, a failed upload always gets the general "buffered and sent
        /// later" message, never the no-Internet variant.
        /// </summary>
        public ICheckInternet CheckInternet { get; set; }

        /// <summary>
        /// Caller-supplied FID items. They are copied first into the list sent to the ECU, ahead of
        /// those collected from the schemes.
        /// </summary>
        public IEnumerable<FidsItem> ExternalBicFidsItems { get; set; }

        /// <summary>
        /// When true, the FID-aware write is used even with an empty FID list, and the flag is
        /// passed on to the dispatcher.
        /// </summary>
        public bool ReplaceFids { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each failing guard logs a message, usually shows a dialog, and returns before anything
        /// is written. The order matters: the product check may save and reload the project, and
        /// compilation assumes the project validated. Exceptions thrown inside the try are never
        /// rethrown; the outer catches log them and pick a dialog by exception type.
        /// </summary>
        public void WriteBicProgramToEcu()
        {
            try
            {
                // If not online
                if (!RalsaviaManager.ReadOnlineStatus())
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Could not write the project to the BCI because RALSAVIA is not connected to vehicle.");
                    CommonInformationDialogs.ShowConnectToVehicleFirstMessage();
                    return;
                }

                // If no project
                if (!Project.ProjectExists)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Error writing project to vehicle because a project does not exist.");
                    return;
                }

                // Check if the configuration has changed
                if (!MakeSureTheProductHasNotChanged()) return;

                // A BCI that is not EOL-programmed is treated as being in field test status, and
                // nothing is written to it.
                if (!ProjectHandler.IsEolProgrammed)
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Error writing project to vehicle because the BCI is in field test status.");
                    CommonInformationDialogs.ShowWriteProjectBciIsInFieldTestStatusMessage();
                    return;
                }

                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Checking if the project validates.");

                // Validation runs before compilation, so an incomplete logic diagram is reported
                // before the compiler ever sees it.
                if (!Project.ValidateProject())
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The project does not validate. Aborting the writing of the project to the BCI.");

                    ExtendedMessageBox.SafeShow(Utils.GetText("LogicDiagramNotCompleteErrorText"),
                        Utils.GetText("ErrorText"),
                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Question);

                    return;
                }

                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The project validates.");


                // Compilation has its own try so the two size exceptions get specific messages.
                // Any other compiler exception, such as NoCompilerSupportException, falls through
                // to the outer catches.
                IBicProgram bicProgram = null;
                // Get bic program
                try
                {
                    bicProgram = GetBicProgramFromLanguageManager();
                }
                catch (ProgramTooLargeException)
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The project does not fit in program memory. Aborting the writing of the project to the BCI.");

                    ExtendedMessageBox.SafeShow(Utils.GetText("ProgramTooLargeErrorText"),
                        Utils.GetText("ErrorText"),
                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Question);

                    return;
                }
                catch (SignalConfigurationsTooLargeException)
                {

                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The signal configurations does not fit in program memory. Aborting the writing of the project to the BCI.");

                    ExtendedMessageBox.SafeShow(Utils.GetText("SignalConfigurationsTooLargeErrorText"),
                        Utils.GetText("ErrorText"),
                        ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Question);

                    return;
                }


                // Prompt user for backup
                string body = Utils.GetText("WritingBicProgramMessage");
                string header = Utils.GetText("WritingBicProgramHeader");

                // Declining here ends the run before the backup or any save, so the project and
                // the ECU are both left untouched.
                if (ExtendedMessageBox.SafeShow(body, header, ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Question) != ExtendedMessageBoxResult.Yes)
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("User choose not to write the bic program to the BCI.");
                    return;
                }

                // The backup temporarily swaps the user's project for the vehicle's. If the backup
                // fails, a warning has already been shown and the write is abandoned.
                if (ExtendedMessageBox.SafeShow(Utils.GetText("BackupConfiguration"), Utils.GetText("SaveHeader"), ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Information) == ExtendedMessageBoxResult.Yes)
                {
                    if (SaveBackupOfBicProgramInEcu() == false) return;
                }

                // Ensure the user project is saved before writing into 
                // the ECU to keep the user project in sync with the VCU.
                Project.SaveProject();


                // ToList copies the external items, so the Add calls below never change the
                // caller's sequence. A null ExternalBicFidsItems gives an empty starting list.
                List<FidsItem> fidsItems = ExternalBicFidsItems != null ? ExternalBicFidsItems.ToList() : new List<FidsItem>();

                foreach (SchemeAndStatus schemeAndStatus in Project.SchemesAndStatuses)
                {
                    // Adds one FidsItem for each Ixrano-defined switch function object on each
                    // scheme canvas. Items whose toolbox item is of another type are skipped, and
                    // duplicates, whether across schemes or with the external items, are kept.
                    foreach (UISwitchFunctionObjectIxranoDefined fidsItem in schemeAndStatus.DesignerCanvas.GetAllUIItems().OfType<UISwitchFunctionObjectIxranoDefined>())
                    {
                        ToolBoxItemIxranoDefinedSwitchFunctionObject toolBoxItemIxranoDefinedSwitchFunctionObject = fidsItem?.ToolBoxItem as ToolBoxItemIxranoDefinedSwitchFunctionObject;

                        if (toolBoxItemIxranoDefinedSwitchFunctionObject != null)
                        {
                            FidsItem item = new FidsItem
                            {
                                Fid = toolBoxItemIxranoDefinedSwitchFunctionObject.FunctionInterface.Fid,
                                ImageRef = toolBoxItemIxranoDefinedSwitchFunctionObject.FunctionInterface.ImageId,
                                LowerFid = toolBoxItemIxranoDefinedSwitchFunctionObject.FunctionInterface.LowerFid,
                                FunctionInterfaceId = toolBoxItemIxranoDefinedSwitchFunctionObject.FunctionInterface.FunctionInterfaceId
                            };

                            fidsItems.Add(item);
                        }
                    }
                }


                // This returns only after the modal flash dialog closes. By then CallBackEvent has
                // recorded the final result in _writeToEcuSucceeded.
                WriteBicProgramInternal(bicProgram, fidsItems);

                // Set internal status method if we are writing in fix and write mode.
                if (ArgumentParser.Instance.ParsedMode == Mode.ModeFixAndWrite && _writeToEcuSucceeded)
                {
                    ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.TaskExecuted;
                }

                // The sync flag, the renumbering, the distribution copy and the upload all depend
                // on a Succedded result having arrived during the dialog.
                if (_writeToEcuSucceeded)
                {
                    Project.IsInSyncWithVehicle = IsInSyncWithVehicle.Yes;

                    // Save Schemes and statuses after having written the configuration successfully
                    for (int i = 0; i < Project.SchemesAndStatuses.Count; i++)
                    {
                        Project.SchemesAndStatuses[i].DesignerCanvas.BicSchemaStatusMappingIndex = i;
                    }


                    // Save distribution copy here with unique id
                    string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    string productIdentifier;
                    DiagnosticCommunicationDispatcher.GetProductIdentifier(out productIdentifier);
                    // For product identifier P, the copy is saved as
                    // CommonApplicationData\Ixrano\TALDANEX3\P\Ralsavia\<program identifier>. The
                    // identifier is the one GetBicProgramFromLanguageManager stored when
                    // compiling.
                    var distributionFolderPath = folderPath + "\\Ixrano\\TALDANEX3\\" + productIdentifier + "\\Ralsavia";

                    // Directory.CreateDirectory also creates any missing parent folders along the
                    // path.
                    if (!Directory.Exists(distributionFolderPath))
                    {
                        Directory.CreateDirectory(distributionFolderPath);
                    }

                    Project.SaveProject(distributionFolderPath + "\\" + Project.UniqueIdentifierForCompiledProject);


                    // The upload catches its own errors and shows its own dialog, so a failed
                    // upload leaves the successful write and the saved copies in place.
                    SendProjectFileToIxrano(bicProgram);
                }

            }
            catch (NoCompilerSupportException exception)
            {
                // Raised by the compile step, which the inner try does not handle for this type.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not write the project to the BCI: " + Utils.GetCompleteExceptionInfo(exception));
                CommonInformationDialogs.ShowNoCompilerSupportMessage();
            }
            catch (CommunicationException exception)
            {
                // Covers communication failures from the compile step, the dispatcher write calls,
                // and the identifier read for the distribution path.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not write the project to the BCI: " + Utils.GetCompleteExceptionInfo(exception));
                CommonInformationDialogs.ShowAnCommunicationErrorOccurredMessage();
            }
            catch (BicLanguageManagerException exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not write the project to the BCI: " + Utils.GetCompleteExceptionInfo(exception));

                // Error should be warning in this scenario
                ExtendedMessageBox.SafeShow(Utils.GetText("InternalFlashFailedErrorText"),
                    Utils.GetText("Ralsavia"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Warning);                                                
            }
            catch (Exception exception)
            {
                // Any other failure ends here, including errors from saving, the directory work,
                // or the scheme loop.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not write the project to the BCI: " + Utils.GetCompleteExceptionInfo(exception));
                CommonInformationDialogs.ShowGeneralErrorOccurredMessage();
            }
        }

        /// <summary>
        /// Uses the FID-aware call when there is at least one FID item or ReplaceFids is set. For
        /// example, zero items with ReplaceFids true still calls WriteBicProgramFids with an empty
        /// list, while zero items with the flag false uses WriteBicProgram.
        /// </summary>
        private void WriteBicProgramInternal(IBicProgram bicProgram, List<FidsItem> fidsItems)
        {
            // Write BIC program to ECU

            _writeToEcuSucceeded = false;
            if (fidsItems.Count > 0 || ReplaceFids)
            {
                DiagnosticCommunicationDispatcher.WriteBicProgramFids(bicProgram.CompleteBicProgram, fidsItems, ReplaceFids);
            }
            else
            {
                DiagnosticCommunicationDispatcher.WriteBicProgram(bicProgram.CompleteBicProgram);
            }

            // The dialog is created only after the write call returns. Any progress reported
            // before then finds _progressBar null and is skipped, including its logging.
            FlashProgress(Utils.GetText("WriteProgramHeader"));

            // Clearing the field after the modal dialog returns makes later progress callbacks
            // return early, instead of updating a closed dialog.
            _progressBar = null;
        }

        /// <summary>
        /// Compares the identifier read from the vehicle with the one stored in the project's
        /// OnlineProduct. On a mismatch, the user can reload the project (save, close, load from
        /// the same path) and continue, or abort. A product that is not an OnlineProduct throws,
        /// and the general catch returns false with only a log entry.
        /// </summary>
        private bool MakeSureTheProductHasNotChanged()
        {
            try
            {
                OnlineProduct onlineProduct = Project.Product as OnlineProduct;

                if (onlineProduct == null)
                {
                    throw new NullReferenceException("onlineProduct cannot be null");
                }

                string identifier;
                DiagnosticCommunicationDispatcher.GetProductIdentifier(out identifier);

                // A null identifier from the dispatcher throws here, so the general catch returns
                // false.
                if (!identifier.Equals(onlineProduct.ProductIdentifier))
                {
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The product has changed during work with RALSAVIA. From " + onlineProduct.ProductIdentifier + " To " + identifier);

                    string body = Utils.GetText("ProductChangedText");
                    string header = Utils.GetText("ProductChangedHeader");

                    if (ExtendedMessageBox.SafeShow(body, header, ExtendedMessageBoxButton.YesNo, ExtendedMessageBoxImage.Question) == ExtendedMessageBoxResult.Yes)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The user choose to reload the project.");

                        // Captured before closing so the same value can be put back on the
                        // reloaded project.
                        bool hasUserConfirmedProjectFilePath = ProjectHandler.HasUserConfirmedProjectFilePath;

                        Project.SaveProject();

                        string path = Project.ProjectFilePath;

                        ProjectHandler.CloseProject();

                        // If the reload fails, the write is aborted and the flag is not restored.
                        if (!ProjectHandler.LoadProject(path, null))
                            return false;

                        ProjectHandler.HasUserConfirmedProjectFilePath = hasUserConfirmedProjectFilePath;
                    }
                    else
                    {
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The user choose to abort writing the project to the BCI.");
                        return false;
                    }
                }
            }
            catch (CommunicationException exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Communication error when checking if the product has changed: " + Utils.GetCompleteExceptionInfo(exception));
                CommonInformationDialogs.ShowAnCommunicationErrorOccurredMessage();
                return false;
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("An general error has occurred when checking if the product has changed: " + Utils.GetCompleteExceptionInfo(exception));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes the open project in memory, closes it, loads the program from the vehicle,
        /// and saves it through SaveProjectAs. It then closes that project and loads the user
        /// project again from its old path together with the in-memory copy. Returns true only when
        /// the reload succeeds.
        /// </summary>
        private bool SaveBackupOfBicProgramInEcu()
        {
            string path = null;
            XElement serializedProject = null;
            bool hasUserConfirmedProjectFilePath = false;
            bool userProjectClosed = false;

            try
            {
                path = Project.ProjectFilePath;

                serializedProject = Project.SerializeProject();

                hasUserConfirmedProjectFilePath = ProjectHandler.HasUserConfirmedProjectFilePath;

                ProjectHandler.CloseProject();
                // From here on, any failure must try to restore the user project. Path and
                // serializedProject are always set once this flag is true.
                userProjectClosed = true;

                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Read BIC program from BCI to backup");
                ProjectHandler.LoadFromVehicle();
                ProjectHandler.SaveProjectAs();
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Saved backup");

                ProjectHandler.CloseProject();

                ISProject iSProject = Project.DeserializeProject(serializedProject);
                if (!ProjectHandler.LoadProject(path, iSProject))
                {
                    LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not reload the project after saving backup of bic program in ECU.");
                    return false;
                }
                ProjectHandler.HasUserConfirmedProjectFilePath = hasUserConfirmedProjectFilePath;

            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Error when saving backup of bic program in ECU: " + exception.Message);

                // Restoration is attempted only after the user project was closed, since nothing
                // had been changed before that. Whatever project is open at that point is closed
                // first.
                if (userProjectClosed)
                {
                    try
                    {
                        if (Project.ProjectExists)
                            ProjectHandler.CloseProject();

                        if (ProjectHandler.LoadProject(path, Project.DeserializeProject(serializedProject)))
                            ProjectHandler.HasUserConfirmedProjectFilePath = hasUserConfirmedProjectFilePath;
                    }
                    catch (Exception reloadException)
                    {
                        // Restore errors are only logged, so the backup-failed warning below is
                        // still shown.
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not reload the project: " + reloadException.Message);
                    }
                }

                SaveBackupFailed();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes the project on the calling thread, then uploads it on a background task while
        /// a progress dialog is shown modally. The result is passed back through the application
        /// dispatcher. Success closes the dialog. Server or communication errors report that the
        /// file is buffered, with a no-Internet variant when CheckInternet says there is no
        /// connection. Any other result shows a failure at 10 percent.
        /// </summary>
        private void SendProjectFileToIxrano(IBicProgram bicProgram)
        {
            try
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Uploading chassi specific project file to Ixrano.");
                ProgressBar progressBar = new ProgressBar(Utils.GetText("UploadingDataToIxranoLabel"));
                progressBar.SetProgressLabel(Utils.GetText("UploadingProjectFileToIxranoText"));

                var serializedProject = Project.SerializeProject();
                // A null serialization returns before the dialog is shown, so there is no upload
                // and no dialog.
                if (serializedProject == null)
                    return;

                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // InternalError is the default, so an exception while saving or uploading ends
                    // in the switch's default failure branch.
                    UploadBicProjectResult result = UploadBicProjectResult.InternalError;
                    try
                    {
                        //write project serialized to buffer 
                        var memory = new MemoryStream();
                        serializedProject.Save(memory);

                        //upload to ixrano
                        DiagnosticCommunicationDispatcher.UploadConfigFileToIxrano(bicProgram.ProgramIdentifier.ToString(),
                            memory.ToArray(), out result);
                    }
                    catch (Exception e)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                            "Exception occurred when trying to upload chassi specific project file: " + e.Message);
                    }

                    // When this method runs on the UI thread, the queued update cannot run until
                    // ShowDialog starts processing the dispatcher queue. The dialog therefore
                    // exists even if the upload finishes first.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                      {
                          // The no-Internet message needs a buffering-type failure, a non-null
                          // CheckInternet, and a reported lack of connection. In every other case
                          // the switch decides.
                          if ((result == UploadBicProjectResult.ServerSideError || result == UploadBicProjectResult.CommunicationError) && CheckInternet != null && CheckInternet.HasInternetConnection == false)
                          {
                              LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                                  "Upload of chassi specific project file to Ixrano failed due to no Internet connection. The file will be buffered and sent later.");

                              progressBar.SetProgressLabel(Utils.GetText("UploadOfProjectFailedNoInternetConnectionItWillBeBufferedLabel"), 100);
                              progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                              progressBar.SetProgressImage(ProgressImageEnum.Warning);
                          }
                          else
                          {
                              switch (result)
                              {
                                  case UploadBicProjectResult.Success:
                                      LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Upload of chassi specific project file to Ixrano succeeded.");
                                      progressBar.IsCloseable = true;
                                      progressBar.Close();
                                      break;
                                  case UploadBicProjectResult.ServerSideError:
                                  case UploadBicProjectResult.CommunicationError:
                                      LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Upload of chassi specific project file to Ixrano failed. The file will be buffered and sent later.");
                                      progressBar.SetProgressLabel(Utils.GetText("UploadOfProjectFailedItWillBeBufferedLabel"), 100);
                                      progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                                      progressBar.SetProgressImage(ProgressImageEnum.Warning);
                                      break;
                                  default:
                                      LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Upload of chassi specific project file to Ixrano failed.");
                                      progressBar.SetProgressLabel(Utils.GetText("UploadOfProjectFileFailedLabel"), 10);
                                      progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                                      progressBar.SetProgressImage(ProgressImageEnum.Warning);
                                      break;
                              }
                          }
                      }));
                });

                // Blocks until the dialog is closed, either by the success branch or by the user
                // after a failure message.
                progressBar.ShowDialog();

            }
            catch(Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to upload project file to Ixrano. " + e.Message);
            }
        }

        /// <summary>
        /// Compiles with the license serial number read from the ECU, then rejects the program if
        /// either size exceeds its limit. For example, 70000 program bytes against a 65536 limit
        /// throws ProgramTooLargeException, while exactly 65536 passes. The program identifier is
        /// stored on the project only after both checks pass.
        /// </summary>
        private IBicProgram GetBicProgramFromLanguageManager()
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Compiling the project to a BIC program.");

            uint licenseSerialNumber;
            DiagnosticCommunicationDispatcher.GetLicenseSerialNumber(out licenseSerialNumber);
            IBicProgram bicProgram = Project.LanguageManager.CompileBic(false, licenseSerialNumber);
            if (bicProgram.NumberOfProgramBytes > bicProgram.MaximumNumberOfBytesInProgram)
                throw new ProgramTooLargeException($"The program needs {bicProgram.NumberOfProgramBytes} bytes, the ECU has {bicProgram.MaximumNumberOfBytesInProgram}.");
            if (bicProgram.NumberOfSignalConfigurationBytes > bicProgram.MaximumNumberOfSignalConfigurationBytes)
                throw new SignalConfigurationsTooLargeException($"The signal configurations need {bicProgram.NumberOfSignalConfigurationBytes} bytes, the ECU has {bicProgram.MaximumNumberOfSignalConfigurationBytes}.");

            // Later used as the file name of the distribution copy saved after a successful write.
            Project.UniqueIdentifierForCompiledProject = bicProgram.ProgramIdentifier.ToString();

            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Compilation done.");

            return bicProgram;
        }

        /// <summary>
        /// Shown after a failed backup, once any attempt to restore the user project has finished.
        /// </summary>
        private static void SaveBackupFailed()
        {
            ExtendedMessageBox.SafeShow(Utils.GetText("SaveBackupFailedText"),
                Utils.GetText("SaveBackupFailedHeader"),
                ExtendedMessageBoxButton.OK,
                ExtendedMessageBoxImage.Warning);
        }

        /// <summary>
        /// Owned by the main window. Because ShowDialog is modal, the caller waits here while
        /// CallBackEvent and CloseFlashDialog update the dialog from the dispatcher.
        /// </summary>
        private void FlashProgress(string caption)
        {
            _progressBar = new ProgressBar(caption) { Owner = System.Windows.Application.Current.MainWindow };
            _progressBar.ShowDialog();
        }

        #endregion

        #region Events and event handling

        /// <summary>
        /// Only marks the dialog as faulted. _writeToEcuSucceeded keeps its current value, which is
        /// false unless a success was already reported.
        /// </summary>
        private void CommunicationFaultedEvent()
        {
            CloseFlashDialog();
        }

        /// <summary>
        /// The lock serializes concurrent callbacks, and the local copy keeps one dialog reference
        /// for the whole call. Every dialog change is posted to the dialog's dispatcher. Failed
        /// shows the error state and sets the flag false; Succedded fills the bar and sets it true.
        /// Other results change the label only below 25, at exactly 25 and at exactly 75.
        /// </summary>
        private void CallBackEvent(IProgress progress)
        {
            lock (this)
            {
                ProgressBar progressBar = _progressBar;
                if (progressBar == null)
                    return;

                string logMessage = $"Progress Overall: {progress.OverAllProgress} Result {progress.ProgressResult}";
                LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent(logMessage);

                //Set progress value of the flashing dialog.
                progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                {
                    // A report of 0 is not drawn, so the bar keeps its last value.
                    if (progress.OverAllProgress > 0)
                    {
                        progressBar.SetProgress(progress.OverAllProgress);
                    }
                }));

                if (progress.ProgressResult == ProgressResult.Failed)
                {
                    // ServerErrorInfo is read on every Failed result, for the error code and for
                    // the message.
                    string result = "Write failed. Error code: " + progress.ServerErrorInfo.ErrorCode;
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(result);

                    string resultMessage = "Write failed. Error message: " + progress.ServerErrorInfo.Message;
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(resultMessage);

                    string writeProgress = "Write OverAllProgress: " + progress.OverAllProgress;
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(writeProgress);

                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        progressBar.SetProgressLabel(Utils.GetText("WriteFailedText"));
                        progressBar.SetProgressImage(ProgressImageEnum.Error);
                        progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                        // A failure reported at 0 percent moves the bar to 10. Otherwise the bar
                        // stays at the value drawn from that same report.
                        if (progress.OverAllProgress == 0)
                        {
                            progressBar.SetProgress(10);
                        }
                    }));

                    // Set inside the lock. WriteBicProgramToEcu reads it after the modal dialog
                    // has returned.
                    _writeToEcuSucceeded = false;
                }
                else if (progress.ProgressResult == ProgressResult.Succedded)
                {
                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
                    {
                        progressBar.SetProgress(100);
                    }));

                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                    string writeSucceeded = "Write succedded: " + progress.OverAllProgress;
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(writeSucceeded);

                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        progressBar.SetProgressLabel(Utils.GetText("WriteSucceededText"));
                        progressBar.SetProgressImage(ProgressImageEnum.Ok);
                        progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                    }));

                    _writeToEcuSucceeded = true;
                }
                else
                {
                    // For example, 10 shows the writing label. Since 25 and 75 must match exactly,
                    // a jump from 20 to 30 never shows the COO label, and a report of 50 only
                    // moves the bar.
                    if (progress.OverAllProgress < 25)
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgressLabel(Utils.GetText("WritingText"));
                        }));

                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Writing configuration to BCI");
                    }
                    else if (progress.OverAllProgress == 25)
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgressLabel(Utils.GetText("WritingSOPSToCOOText"));
                        }));

                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Writing SOPS to COO");

                    }
                    else if (progress.OverAllProgress == 75)
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgressLabel(Utils.GetText("WritingSOPSToICLText"));
                        }));

                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Writing SOPS to ICL");
                    }
                }
            }
        }

        /// <summary>
        /// Passes the current field value, so the queued update targets the dialog that existed at
        /// the time of the fault.
        /// </summary>
        private void CloseFlashDialog()
        {
            CloseFlashDialog(_progressBar);
        }


        /// <summary>
        /// The check runs on the UI thread when the queued action executes. A fault with no dialog,
        /// or after the dialog has closed or been hidden, changes nothing.
        /// </summary>
        private void CloseFlashDialog(ProgressBar progressBar)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (progressBar != null && progressBar.IsLoaded && progressBar.IsVisible)
                    {
                        progressBar.SetProgressLabel(Utils.GetText("CommunicationFaultedText"));
                        progressBar.SetProgressImage(ProgressImageEnum.Error);
                        progressBar.OkButtonVisibility = System.Windows.Visibility.Visible;
                    }
                }));
        }

        #endregion

    }
}
