/*
 * Runs a spare part adaption of the BCI through the diagnostic dispatcher and waits on a modal
 * progress dialog until it ends. PerformSparePartAdaption starts the operation and then shows the
 * dialog. The dispatcher's progress callbacks go to CallBackEvent, which keeps the newest result
 * in _progressResult and queues label, image and bar changes on the dialog's UI thread. A
 * Succedded callback closes the dialog and lets PerformSparePartAdaption return true. A Failed
 * callback or a communication fault keeps the dialog open with an error image and an OK button.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using Ixrano.RALSAVIA.Communication;
using Ixrano.RALSAVIA.Communication.Exceptions;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.LogFramework;
using Obvavia.Errors.Exceptions;

namespace Ixrano.RALSAVIA.Application
{
    public class SparePartAdapter
    {
        /// <summary>
        /// Newest result from the dispatcher; only callbacks handled while the dialog exists change
        /// it. The public method compares it with Succedded after the dialog closes.
        /// </summary>
        private ProgressResult _progressResult;
        /// <summary>
        /// Set only by FlashProgress and cleared after the dialog closes; while it is null,
        /// CallBackEvent returns without doing anything.
        /// </summary>
        private ProgressBar _progressBar;

        /// <summary>
        /// Constructor to the class <see cref="SparePartAdapter"/>
        /// </summary>
        /// <param name="diagnosticCommunicationDispatcher">The <see cref="IDiagnosticCommunicationDispatcher"/> communication class to be used to communicate with the BCI</param>
        public SparePartAdapter(IDiagnosticCommunicationDispatcher diagnosticCommunicationDispatcher)
        {
            DiagnosticCommunicationDispatcher = diagnosticCommunicationDispatcher;

            // Subscribed in the constructor, so one instance receives the callbacks of every
            // adaption it starts.
            DiagnosticCommunicationDispatcher.ProgressCallBackEvent += CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent += CommunicationFaultedEvent;
        }

        /// <summary>
        /// The finalizer detaches the two handlers that the constructor attached.
        /// </summary>
        ~SparePartAdapter()
        {
            DiagnosticCommunicationDispatcher.ProgressCallBackEvent -= CallBackEvent;
            DiagnosticCommunicationDispatcher.CommunicationFaultedEvent -= CommunicationFaultedEvent;
        }

        #region Public properties

        /// <summary>
        /// Property <see cref="DiagnosticCommunicationDispatcher"/> 
        /// is used for the diagnostic communication with the BCI
        /// </summary>
        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Perform a Spare Part Adaption
        /// </summary>
        /// <returns><see cref="bool"/>  true if the Spare Part Adaption succeeded else false</returns>
        public bool PerformSparePartAdaption()
        {
            try
            {
                // Reset to the enum's default value before the run so an earlier run's result is
                // not reused. If no callback changes it, the return value depends on that default.
                _progressResult = default(ProgressResult);
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("User requested spare part adaption.");

                // Started before the dialog is created, so callbacks that arrive before
                // FlashProgress assigns _progressBar are dropped without updating _progressResult.
                DiagnosticCommunicationDispatcher.PerformSparePartAdaption();
                // Returns only after the dialog closes: on success through ResetProgress,
                // otherwise when the user dismisses it.
                FlashProgress(Utils.GetText("PerformingSparePartAdaptionHeader"));
                // Drops the closed dialog so later callbacks hit the null check in CallBackEvent.
                _progressBar = null;
            }
            catch (CommunicationException ce)
            {
                // Failures to start the operation or show the dialog are logged and shown to the
                // user but not rethrown; the method still returns the comparison below.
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

            // Example: a last recorded callback of Failed makes this false, even after the user
            // closes the dialog.
            return _progressResult == ProgressResult.Succedded;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handler for the dispatcher's fault event; it only marks the dialog as failed, through
        /// CloseProgressDialog.
        /// </summary>
        private void CommunicationFaultedEvent()
        {
            CloseProgressDialog();
        }

        private void CallBackEvent(IProgress progress)
        {
            // The lock keeps callbacks from interleaving, so each one sets the result and queues
            // its UI work in turn.
            lock (this)
            {
                if (_progressBar == null)
                {
                    return;
                }
                // BeginInvoke queues the update on the dialog's thread without blocking the
                // caller; non-positive progress leaves the bar where it was.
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

                // Written for every callback before branching; the last one processed decides what
                // the public method returns.
                _progressResult = progress.ProgressResult;

                if (progress.ProgressResult == ProgressResult.Failed)
                {
                    // ServerErrorInfo is read only for failures, and its code and message go to
                    // the log.
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Spare part adapting. Error code: {progress.ServerErrorInfo.ErrorCode}");
                    LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Spare part adapting. Error message: {progress.ServerErrorInfo.Message}");
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent($"Spare part adapting OverAllProgress: {progress.OverAllProgress}");
                    _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        () =>
                        {
                            _progressBar.SetProgressLabel(Utils.GetText("SparePartAdaptionFailedText"));
                            _progressBar.SetProgressImage(ProgressImageEnum.Error);
                            _progressBar.OkButtonVisibility = Visibility.Visible;

                            // Example: a failure at 0 shows a bar of 10 so the error state is
                            // visible; a failure at 60 leaves the bar at 60.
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
                    LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent($"Spare part adaption succedded: {progress.OverAllProgress}");

                    // Closing the dialog here ends ShowDialog, and PerformSparePartAdaption
                    // returns true.
                    ResetProgress();
                }
                else
                {
                    // The label is chosen by exact value: under 25 means adapting the BCI, 25
                    // means writing to COO, and 75 means writing to ICL. Values such as 40 or 90
                    // only advance the bar and keep the previous label.
                    if (progress.OverAllProgress < 25)
                    {
                        _progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            () =>
                            {
                                _progressBar.SetProgressLabel(Utils.GetText("SparePartAdaptingTheBciText"));
                            }
                        );
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Spare part adapting the BCI");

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
        /// Opens the dialog owned by the application's main window. ShowDialog is modal and holds
        /// the caller until the dialog closes.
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
        /// Queued on the dialog's dispatcher: IsCloseable is set before Close, then the field is
        /// nulled so later callbacks are ignored. The null check skips the work if the field was
        /// already cleared before the action ran.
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
        /// Despite the name, the dialog stays open. On the application dispatcher, a loaded,
        /// visible dialog gets the communication-fault label, the error image and its OK button,
        /// and the user closes it. If no dialog is visible, nothing changes.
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
