/*
 * Acts as the single application-wide coordinator between the user interface and the vehicle's
 * diagnostic communication. The lazily created instance builds its helpers around one shared
 * diagnostic dispatcher and starts a one-second timer that keeps the vehicle connection flag
 * current. The service methods share one pattern: load the running program from the vehicle
 * through ProjectHandler, act on it (write a project, save it to a file, or start fault search),
 * then close the project again. View changes are not made here but raised through SwitchViewEvent,
 * and connection and start state changes are announced through PropertyChanged for bindings.
 */
namespace Ixrano.RALSAVIA.Application
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Ixrano.RALSAVIA.Application.FaultSearch;
    using static Ixrano.RALSAVIA.Communication.CommunicationFactory;
    using Ixrano.RALSAVIA.Infrastructure;
    using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
    using Ixrano.RALSAVIA.Infrastructure.Configuration;
    using Ixrano.RALSAVIA.Logic;
    using Ixrano.RALSAVIA.Logic.HelpClasses;
    using Ixrano.RALSAVIA.Logic.UIItems;
    using Ixrano.RALSAVIA.PresentationFramework;
    using Ixrano.Taldanex.LogFramework;
    using Ixrano.Units;

    using UnitSystem = Ixrano.Units.UnitSystem;

    #endregion

    /// <summary>
    /// Applicationlayer Manager class
    /// </summary>
    public class RalsaviaManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the private constructor exactly once,
        /// on the first read of Instance, even if several threads ask at the same time; that first
        /// read also starts the polling timer.
        /// </summary>
        private static readonly Lazy<RalsaviaManager> _instance = new Lazy<RalsaviaManager>(() => new RalsaviaManager());

        /// <summary>
        /// Backing field for IsStartedOnline; the property setter also copies the value into
        /// Logic.Manager.
        /// </summary>
        private bool _isStartedOnline;

        /// <summary>
        /// Written by ReadOnlineStatus on the timer thread and read by the UI; changes go through
        /// the property so PropertyChanged is raised.
        /// </summary>
        private bool _isConnectedToVehicle;

        private System.Timers.Timer _onlineTimer;

        /// <summary>
        /// Raised by SwitchView with the new view as sender; ModeHandler listens and moves a
        /// LogicProgUserControl into its shell.
        /// </summary>
        public event SwitchEventHandler SwitchViewEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="RalsaviaManager"/> class.
        /// </summary>
        private RalsaviaManager()
        {
            // The dispatcher is taken once from CommunicationManager and handed to the spare part
            // adapter and the reconfiguration handler, so all of them reach the vehicle through
            // the same instance.
            DiagnosticCommunicationDispatcher = CommunicationManager.DiagnosticCommunicationDispatcher;
            SparePartAdapter = new SparePartAdapter(DiagnosticCommunicationDispatcher);

            FunctionObjectWindowHandler = new FunctionObjectWindowHandler();
            UserFunctionWindowHandler = new UserFunctionWindowHandler();
            ReconfigurationHandler = new ReconfigurationHandler(DiagnosticCommunicationDispatcher);
            // Interval is 1000 ms; System.Timers.Timer raises Elapsed on a thread-pool thread, so
            // ReadOnlineStatus and the property changes it causes run off the UI thread.
            _onlineTimer = new System.Timers.Timer(1000);
            _onlineTimer.Elapsed += OnlineTimer_Elapsed;
            _onlineTimer.Start();
        }

        /// <summary>
        /// The result of ReadOnlineStatus is ignored here; the call matters because it refreshes
        /// IsConnectedToVehicle.
        /// </summary>
        private void OnlineTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Check "online"-status
            ReadOnlineStatus();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="RalsaviaManager"/> class.
        /// </summary>
        ~RalsaviaManager()
        {
            // Disposes the timer, and disposes the dispatcher only when its concrete type
            // implements IDisposable.
            _onlineTimer.Dispose();
            (DiagnosticCommunicationDispatcher as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Saves the Ralsavia Settings.
        /// </summary>
        public void SaveSettings()
        {
            // Persists the application's user settings, the same store ModeHandler writes the
            // shell's window placement into.
            Ixrano.RALSAVIA.Application.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Gets the instance
        /// </summary>
        /// <value>The instance.</value>
        public static RalsaviaManager Instance => _instance.Value;

        /// <summary>
        /// Gets or sets the user control.
        /// </summary>
        /// <value>The user control.</value>
        public LogicProgUserControl UserControl { get; set; }

        /// <summary>
        /// Gets the spare part adapter
        /// </summary>
        public SparePartAdapter SparePartAdapter { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [has crashed].
        /// </summary>
        /// <value><c>true</c> if [has crashed]; otherwise, <c>false</c>.</value>
        public bool HasCrashed { get; set; }

        /// <summary>
        /// Gets or sets the IDiagnosticCommunicationDispatcher.
        /// </summary>
        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; set; }

        /// <summary>
        /// Gets the function object window handler.
        /// </summary>
        /// <value>The function object window handler.</value>
        public FunctionObjectWindowHandler FunctionObjectWindowHandler { get; }

        /// <summary>
        /// Gets the user function window handler.
        /// </summary>
        /// <value>The user function window handler.</value>
        public UserFunctionWindowHandler UserFunctionWindowHandler { get; }

        /// <summary>
        /// Gets the reconfiguration handler
        /// </summary>
        public ReconfigurationHandler ReconfigurationHandler { get; }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public IConfiguration Configuration
        {
            // Not cached: each read returns whatever ConfigurationManager holds at that moment.
            get { return ConfigurationManager.Configuration; }
        }

        /// <summary>
        /// Gets unit system 
        /// </summary>
        public UnitSystem DefaultUnitSystem { get; private set; }

        /// <summary>
        /// Gets the visibility of the RD-toolbox
        /// </summary>
        public Visibility RDVisibility
        {
            get
            {
                // Collapsed rather than Hidden, so the RD toolbox takes no layout space outside RD
                // mode.
                if (!Configuration.RDMode)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Writes a project to an ecu
        /// </summary>
        /// <param name="projectPath"></param>
        /// <returns>Returns true if a validation was overridden, false otherwise</returns>
        public bool WriteProjectFileToEcu(string projectPath)
        {
            // The control is created on first use and kept, so later calls here and in
            // ReadFromEcuAndSaveAsFile reuse the same instance and its state.
            if (UserControl == null)
            {
                UserControl = new LogicProgUserControl();
            }

            if (IsStartedOnline)
            {
                // In an online start the write is refused when the server is not consistent;
                // CheckIfServerIsConsistent has already logged this and shown the spare part
                // adaption message, so only false is returned.
                if (!CheckIfServerIsConsistent())
                {
                    return false;
                }
            }

            // SilentMode stays on while the project is loaded, validated and written, and is
            // turned off before the control goes to the editor or at the normal end.
            UserControl.SilentMode = true;

            Window w = null;
            // A control that is not yet loaded is placed in a hidden helper window; w is kept so
            // the control can be detached from it if the editor takes over.
            if (!UserControl.IsLoaded)
            {
                w = ShowUserControl(UserControl);
            }

            try
            {
                // Reading from the vehicle is best effort: any failure is logged as a warning and
                // the project file alone is used.
                ProjectHandler.Instance.LoadFromVehicle();
            }
            catch
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent(
                    "Failed to import information from vehicle. Writing to ECU will continue with the information from project file.");
            }

            // If the file cannot be opened, nothing is written and the method falls through to
            // closing the project and returning false.
            if (ProjectHandler.Instance.OpenProject(projectPath))
            {
                if (!Project.Instance.ValidateProject())
                {
                    // Yes lets the user take over in the editor instead of writing; No abandons
                    // the write and closes the project.
                    ExtendedMessageBoxResult result = ExtendedMessageBox.SafeShow(
                        Utils.GetText("ValidationFailureText"),
                        Utils.GetText("ValidationFailureHeader"),
                        ExtendedMessageBoxButton.YesNo,
                        ExtendedMessageBoxImage.Warning);

                    if (result == ExtendedMessageBoxResult.Yes)
                    {
                        if (w != null)
                        {
                            // A WPF element can have only one parent, so the control is taken out
                            // of the hidden window before SwitchView places it in the shell.
                            w.Content = null;
                        }

                        UserControl.SilentMode = false;
                        // ModeHandler reacts to this by putting the control into its shell and
                        // showing it.
                        SwitchView(UserControl);

                        return true; // So that the window will close
                    }
                    else if (result == ExtendedMessageBoxResult.No)
                    {
                        UserControl.CloseProject();
                        return false;
                    }
                }

                // Reached only when validation passes.
                ProjectHandler.Instance.WriteBicProgramHandler.WriteBicProgramToEcu();
            }

            UserControl.CloseProject();
            UserControl.SilentMode = false;

            return false;
        }

        /// <summary>
        /// Shows the control in an invisible, borderless, zero-size window centred on screen so it
        /// is loaded without anything appearing, passes the window to Utility.Refresh, and returns
        /// it to the caller.
        /// </summary>
        private Window ShowUserControl(System.Windows.Controls.UserControl userControl)
        {
            Window w = new Window()
                {
                    Content = userControl,
                    Visibility = Visibility.Hidden,
                    WindowStyle = WindowStyle.None,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Height = 0,
                    Width = 0
                };
            w.Show();
            Utility.Refresh(w);
            return w;
        }

        /// <summary>
        /// Read BIC-progam form ecu and save as file
        /// </summary>
        public void ReadFromEcuAndSaveAsFile()
        {
            // Same silent hosting as WriteProjectFileToEcu, but the read result decides whether
            // Save As is offered; the project is closed and silent mode reset whether or not the
            // read succeeded.
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                "Performing the 'read of bic-progam and save to file' service");
            if (UserControl == null)
            {
                UserControl = new LogicProgUserControl();
            }

            UserControl.SilentMode = true;
            Window w = null;
            if (!UserControl.IsLoaded)
            {
                w = ShowUserControl(UserControl);
            }

            if (UserControl.LoadFromVehicle())
            {
                ProjectHandler.Instance.SaveProjectAs();
            }

            UserControl.CloseProject();
            UserControl.SilentMode = false;

            if (w != null)
            {
                w.Content = null;
                w.Close();
            }
        }

        /// <summary>
        /// Starts the fault search mode.
        /// </summary>
        public void StartFaultSearchMode()
        {
            // Without a program read from the vehicle there is nothing to search, so the method
            // returns without starting fault search.
            bool bSuccess = ProjectHandler.Instance.LoadFromVehicle();
            if (!bSuccess)
            {
                return;
            }
            ProjectHandler.Instance.StartFaultSearchMode();
            // The project is closed right after StartFaultSearchMode returns.
            ProjectHandler.Instance.CloseProject();
        }

        /// <summary>
        /// Start fault search from an output
        /// </summary>
        /// <param name="outputName"></param>
        /// <returns>Returns a TaskExecutionResult</returns>
        public TaskExecutionResult StartFaultSearchModeFromOutput(string outputName)
        {
            try
            {
                bool isSuccess = ProjectHandler.Instance.LoadFromVehicle();
                if (!isSuccess)
                {
                    return TaskExecutionResult.FaultSearchNotSuccessfull;
                }

                // Collects one entry per scheme whose canvas holds an output with this toolbox
                // name; the break keeps only the first match per canvas. Example: an output found
                // in schemes 0 and 2 yields two entries, and the entry for scheme 0 becomes the
                // starting point.
                List<FaultSearchFromOutputInData> outputsToShow = new List<FaultSearchFromOutputInData>();
                for (int i = 0; i < Project.Instance.SchemesAndStatuses.Count; i++)
                {
                    DesignerCanvas dc = Project.Instance.SchemesAndStatuses[i].DesignerCanvas;
                    foreach (UIOutput uiOutput in dc.GetAllUIItems().OfType<UIOutput>())
                    {
                        if (uiOutput.ToolBoxItem.Name == outputName)
                        {
                            outputsToShow.Add(new FaultSearchFromOutputInData(dc, i) { UIOutput = uiOutput });
                            break;
                        }
                    }
                }

                // OutputNotFound when no scheme holds the output; otherwise the fault search
                // result is passed straight back.
                if (outputsToShow.Count == 0)
                {
                    return TaskExecutionResult.OutputNotFound;
                }

                TaskExecutionResult taskExecutionResult =
                    ProjectHandler.Instance.StartFaultSearchMode(outputsToShow.First(), outputsToShow);

                return taskExecutionResult;
            }
            catch (Exception e)
            {
                // Logged and rethrown, so the caller still sees the exception; the finally block
                // closes the project on every path, including the early returns.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                    "Exception when starting fault search mode from output: " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
            finally
            {
                ProjectHandler.Instance.CloseProject();
            }
        }

        /// <summary>
        /// Start fault search from an input
        /// </summary>
        /// <param name="inputName"></param>
        /// <returns>Returns a TaskExecutionResult</returns>
        public TaskExecutionResult StartFaultSearchModeFromInput(string inputName)
        {
            try
            {
                bool isSuccess = ProjectHandler.Instance.LoadFromVehicle();
                if (!isSuccess)
                {
                    // Unlike the output variant, a failed read from the vehicle is reported as
                    // GeneralRalsaviaError.
                    return TaskExecutionResult.GeneralRalsaviaError;
                }

                // Same scan as for outputs, at most one entry per scheme matched on toolbox name,
                // but only the canvas and scheme index are recorded, not the matching input.
                List<FaultSearchInData> inputsToShow = new List<FaultSearchInData>();
                for (int i = 0; i < Project.Instance.SchemesAndStatuses.Count; i++)
                {
                    DesignerCanvas dc = Project.Instance.SchemesAndStatuses[i].DesignerCanvas;
                    foreach (UIInput uiInput in dc.GetAllUIItems().OfType<UIInput>())
                    {
                        if (uiInput.ToolBoxItem.Name == inputName)
                        {
                            inputsToShow.Add(new FaultSearchInData(dc, i));
                            break;
                        }
                    }
                }

                if (inputsToShow.Count == 0)
                {
                    return TaskExecutionResult.InputNotFound;
                }

                ProjectHandler.Instance.StartFaultSearchMode(inputsToShow.First(), inputsToShow);

                // TaskExecuted is returned once StartFaultSearchMode has been called.
                return TaskExecutionResult.TaskExecuted;
            }
            catch (Exception e)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                    "Exception when starting fault search mode from input: " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
            finally
            {
                ProjectHandler.Instance.CloseProject();
            }
        }

        /// <summary>
        /// Switches the view.
        /// </summary>
        /// <param name="view">The view.</param>
        public void SwitchView(object view)
        {
            // The view travels as the event sender; ModeHandler acts only when it is a
            // LogicProgUserControl.
            SwitchViewEvent?.Invoke(view, new EventArgs());
        }

        /// <summary>
        /// Shows the select start mode window
        /// </summary>
        public void ShowSelectStartModeWindow()
        {
            SelectStartModeWindow stw = new SelectStartModeWindow();
            // Blocks until the start mode window closes.
            stw.ShowDialog();
        }

        /// <summary>
        /// Checks and gets if online and/or offline mode
        /// </summary>
        public bool ReadOnlineStatus()
        {
            // An offline start skips the vehicle query unless developer mode is on;
            // IsConnectedToVehicle then keeps its last value.
            if (ArgumentParser.Instance.StartType == StartType.Offline && !ConfigurationManager.Configuration.DeveloperMode)
            {
                return false;
            }

            try
            {
                bool isConnectedToVehicle = false;

                DiagnosticCommunicationDispatcher.HasConnectionToVehicle(out isConnectedToVehicle);

                // The connection flag is stored before the BCI number check, so a vehicle that is
                // connected but answers with an error code still shows as connected while this
                // method returns false.
                IsConnectedToVehicle = isConnectedToVehicle;

                if (!IsConnectedToVehicle)
                {
                    return false;
                }

                string bciCompleteNumber;
                IServerErrorInfo serverErrorInfo;

                DiagnosticCommunicationDispatcher.GetBciCompleteNumber(out bciCompleteNumber, out serverErrorInfo);

                // Only the error code of the BCI complete number read decides; any non-zero code
                // counts as not online.
                if (serverErrorInfo.ErrorCode != 0)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Any communication exception is treated as a lost connection.
                IsConnectedToVehicle = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the VCI is connected to a demo vehicle.
        /// </summary>
        /// <returns>Returns true if vehicle is a demo vehicle</returns>
        public bool ReadIsDemoVehicle()
        {
            bool bIsDemoVehicle = false;
            // Exceptions are swallowed, so a failed query reads as not a demo vehicle.
            try
            {
                DiagnosticCommunicationDispatcher.IsDemoVehicle(out bIsDemoVehicle);
            }
            catch (Exception)
            {
            }

            return bIsDemoVehicle;
        }

        /// <summary>
        /// Checks if the EOL is programmed
        /// </summary>
        /// <returns>Returns true if EOL is programmed</returns>
        public bool ReadIsEolProgrammed()
        {
            bool bIsEolProgrammed = false;
            // Exceptions are swallowed, so a failed query reads as not EOL programmed.
            try
            {
                DiagnosticCommunicationDispatcher.IsEolProgrammed(out bIsEolProgrammed);
            }
            catch (Exception)
            {
            }

            return bIsEolProgrammed;
        }

        /// <summary>
        /// Gets or sets the online status
        /// </summary>
        public bool IsStartedOnline
        {
            get
            {
                return _isStartedOnline;
            }

            set
            {
                // Logic.Manager is updated before the local field and the notification, so
                // PropertyChanged handlers see both already in step.
                Logic.Manager.Instance.IsStartedOnline = value;
                _isStartedOnline = value;
                OnPropertyChanged("IsStartedOnline");
            }
        }

        /// <summary>
        /// Gets or sets if is connected to vehicle
        /// </summary>
        public bool IsConnectedToVehicle
        {
            get
            {
                return _isConnectedToVehicle;
            }

            set
            {
                _isConnectedToVehicle = value;
                OnPropertyChanged("IsConnectedToVehicle");
            }
        }

        /// <summary>
        /// CheckIfServerIsConsistent
        /// </summary>
        public bool CheckIfServerIsConsistent()
        {
            bool isConsistent;
            // Returns false on a communication exception, which is only logged. An inconsistent
            // server shows the spare part adaption message; Yes performs the adaption, and its
            // success is returned.
            try
            {
                IServerErrorInfo serverErrorInfo;
                DiagnosticCommunicationDispatcher.IsServerConsistent(out isConsistent, out serverErrorInfo);
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not get consistency status of server: " + Utils.GetCompleteExceptionInfo(exception));
                return false;
            }

            string serverStatus = isConsistent ? "consistent" : "not consistent";
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Server status is " + serverStatus);
            if (!isConsistent && CommonInformationDialogs.ShowSparepartAdaptionNeedsToBePerformedMessage())
            {
                isConsistent = SparePartAdapter.PerformSparePartAdaption();
            }

            return isConsistent;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged - Fires the event
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler first keeps an unsubscribe on another thread, such as one racing
            // with the timer, from clearing it between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
