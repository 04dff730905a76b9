/*
 * Runs a batch of vehicle reconfigurations through the diagnostic dispatcher and blocks on a modal
 * progress dialog until the run ends. PerformReconfigurations builds the reconfig data, starts the
 * run and opens the dialog. Dispatcher callbacks reach CallBackEvent, which records the latest
 * result in _progressResult and queues dialog updates on the dialog's UI thread. A successful
 * callback closes the dialog so PerformReconfigurations can return. A failure or a communication
 * fault leaves the dialog open in an error state for the user to dismiss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using Ixrano.RALSAVIA.Communication;
using Ixrano.RALSAVIA.Communication.Exceptions;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.LogFramework;
using Obvavia.Errors.Exceptions;

namespace Ixrano.RALSAVIA.Application
{
    public class ReconfigurationHandler
    {
        /// <summary>
        /// Latest result reported by the dispatcher; CallBackEvent writes it, and
        /// PerformReconfigurations compares it with Succedded once the dialog closes.
        /// </summary>
        private ProgressResult _progressResult;
        /// <summary>
        /// Dialog of the running operation. CallBackEvent ignores every callback while this is
        /// null, which is the case before FlashProgress creates it and after the dialog has closed.
        /// </summary>
        private ProgressBar _progressBar;


        /// <summary>
        /// Both dispatcher events are subscribed here, once per instance, so the progress and
        /// faults of every run this instance starts reach it.
        /// </summary>
        internal ReconfigurationHandler(IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher)
        {
            DiagnosticCommunicationDispatcher = diagnosticCommunicationDispatcher;

            DiagnosticCommunicationDispatcher.ProgressCallBackEvent += CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent += CommunicationFaultedEvent;
        }

        ~ReconfigurationHandler()
        {
            DiagnosticCommunicationDispatcher.ProgressCallBackEvent -= CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent -= CommunicationFaultedEvent;
        }

        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get;}

        #region Public methods

        /// <summary>
        /// Exceptions from building the data, starting the run or showing the dialog are logged and
        /// reported in a message box, not rethrown. The return value is still taken from
        /// _progressResult.
        /// </summary>
        public bool PerformReconfigurations(List<ExpansionUnitExecution> expansionUnitExecutions)
        {
            try
            {
                // One reconfig data item per execution, in list order, built from its ReconfigID
                // and ReconfigValue.
                var reconfigData = expansionUnitExecutions.Select(expansionUnitExecution =>
                    CommunicationFactory.CreateReconfigData(expansionUnitExecution.Reconfig.ReconfigID,expansionUnitExecution.Reconfig.ReconfigValue)).ToList();
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("User are performing a reconfiguration of the vehicle.");

                // Reset before starting so a result left by an earlier run cannot decide this
                // run's return value.
                _progressResult = ProgressResult.Pending;
                // The run starts before the dialog exists, so any callback that arrives before
                // FlashProgress assigns _progressBar is dropped, along with its result.
                DiagnosticCommunicationDispatcher.PerformReconfigurations(reconfigData);
                // Blocks until the dialog closes, either through ResetProgress on success or by
                // the user after a failure or fault.
                FlashProgress(Utils.GetText("PerformingReconfigurationHeader"));
                // Cleared after the dialog closes so that late callbacks from the dispatcher are
                // ignored.
                _progressBar = null;
            }
            catch (CommunicationException ce)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(ce));

                ExtendedMessageBox.SafeShow(Utils.GetText("CommunicationErrorText"), Utils.GetText("ErrorText"),
                    ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }
            catch (BicLanguageManagerException bicle)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(bicle));

                ExtendedMessageBox.SafeShow(Utils.GetText("InternalFlashFailedErrorText"), Utils.GetText("RALSAVIA"),
               ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }
            // General case due to we could not get error info from every function used
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(e));

                ExtendedMessageBox.SafeShow(Utils.GetText("GeneralErrorText"),
                    Utils.GetText("ErrorText"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }

            // Example: a run whose last recorded result is Failed, or one still Pending after a
            // communication fault, returns false.
            return _progressResult == ProgressResult.Succedded;
        }

        #endregion

        #region Private methods

        private void CommunicationFaultedEvent()
        {
            CloseProgressDialog();
        }

        private void CallBackEvent(IProgress progress)
        {
            // Serializes callbacks so that each one records its result and queues its dialog
            // updates before the next one runs.
            lock (this)
            {
                if (_progressBar == null)
                {
                    return;
                }
                // Updates are queued with BeginInvoke on the dialog's dispatcher without waiting
                // for them; a progress of 0 leaves the bar unchanged.
                _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    () =>
                    {
                        // Set the progress information in progress bar
                        if (progress.OverAllProgress > 0)
                        {
                            _progressBar.SetProgress(progress.OverAllProgress);
                        }
                    }
                );

                // Stored for every callback before branching, so the last callback processed
                // decides what PerformReconfigurations returns.
                _progressResult = progress.ProgressResult;

                if (progress.ProgressResult == ProgressResult.Failed)
                {
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Reconfiguration. Error code: {progress.ServerErrorInfo.ErrorCode}");
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Reconfiguration. Error message: {progress.ServerErrorInfo.Message}");
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent($"Reconfiguration OverAllProgress: {progress.OverAllProgress}");
                    _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        () =>
                        {
                            _progressBar.SetProgressLabel(Utils.GetText("ReconfigurationFailedMessage"));
                            _progressBar.SetProgressImage(ProgressImageEnum.Error);
                            _progressBar.OkButtonVisibility = Visibility.Visible;

                            // Example: a failure at 0 shows the bar at 10 so the error is visible;
                            // a failure at 40 keeps the 40 set above.
                            if (progress.OverAllProgress == 0)
                            {
                                // If nothing is performed set it to something.
                                _progressBar.SetProgress(10);
                            }
                        }
                    );
                }
                // If the progress is done, close the progress dialog
                else if (progress.ProgressResult == ProgressResult.Succedded)
                {
                    _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        () =>
                        {
                            _progressBar.SetProgress(100);
                        }
                    );

                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent($"Reconfigurations succedded: {progress.OverAllProgress}");

                    // Closing the dialog ends ShowDialog in PerformReconfigurations, which then
                    // returns true.
                    ResetProgress();
                }
                else
                {
                    // The label is chosen by exact value: below 25 means reconfiguring the
                    // vehicle, exactly 25 means writing to COO, and exactly 75 means writing to
                    // ICL. Any other value, such as 50, only moves the bar and keeps the previous
                    // label.
                    if (progress.OverAllProgress < 25)
                    {
                        _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            () =>
                            {
                                _progressBar.SetProgressLabel(Utils.GetText("ReconfigurationVehicleText"));
                            }
                        );
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Reconfigurating the vehicle.");
                    }
                    else if (progress.OverAllProgress == 25)
                    {
                        _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            () =>
                            {
                                _progressBar.SetProgressLabel(Utils.GetText("WritingSOPSToCOOText"));
                            }
                        );
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Writing SOPS to COO");
                    }
                    else if (progress.OverAllProgress == 75)
                    {
                        _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            () =>
                            {
                                _progressBar.SetProgressLabel(Utils.GetText("WritingSOPSToICLText"));
                            }
                        );
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Done.");
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Writing SOPS to ICL");
                    }
                }
            }
        }

        /// <summary>
        /// The dialog is owned by the application's main window. ShowDialog makes it modal and
        /// returns only when it closes.
        /// </summary>
        private void FlashProgress(string caption)
        {
            _progressBar = new ProgressBar(caption)
            {
                Owner = System.Windows.Application.Current.MainWindow
            };
            _progressBar.ShowDialog();
        }

        /// <summary>
        /// Runs on the dialog's dispatcher. IsCloseable is set before Close, and the field is then
        /// cleared so no later callback touches the closed window. The null check covers a field
        /// that was already cleared before this queued action runs.
        /// </summary>
        private void ResetProgress()
        {
            _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                () =>
                                {
                                    if (_progressBar != null)
                                    {
                                        _progressBar.IsCloseable = true;
                                        _progressBar.Close();
                                        _progressBar = null;
                                    }
                                }
                            );
        }

        /// <summary>
        /// Does not close anything. On the application dispatcher it puts a loaded, visible dialog
        /// into an error state with the communication-fault text, the error image and the OK
        /// button. With no visible dialog, the fault has no effect here.
        /// </summary>
        private void CloseProgressDialog()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
            {
                if (_progressBar != null && _progressBar.IsLoaded && _progressBar.IsVisible)
                {
                    _progressBar.SetProgressLabel(Utils.GetText("CommunicationFaultedText"));
                    _progressBar.SetProgressImage(ProgressImageEnum.Error);
                    _progressBar.OkButtonVisibility = Visibility.Visible;
                }
            });
        }
        #endregion 
    }
}
