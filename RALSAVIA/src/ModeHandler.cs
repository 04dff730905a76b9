/*
 * Decides which window or service runs for the start mode chosen at launch, and manages the main
 * editor shell. StartMode branches on Mode: writing opens the write dialog, fault search and
 * read-and-save call straight into RalsaviaManager, and any other mode opens the shell with a fresh
 * LogicProgUserControl. Because the constructor subscribes to RalsaviaManager's SwitchViewEvent, a
 * control raised from elsewhere also reaches the shell through ShowShell. Shell placement is
 * clamped to the virtual screen, restored from user settings when shown and saved back when the
 * shell closes.
 */
namespace Ixrano.RALSAVIA.Application
{
    #region using directives

    using System;
    using System.Windows;

    using Ixrano.RALSAVIA.Application.Properties;

    #endregion

    internal class ModeHandler
    {
        /// <summary>
        /// Created on first read of Instance; creation subscribes to SwitchViewEvent, so views are
        /// routed to the shell only once Instance has been used.
        /// </summary>
        private static ModeHandler _instance;

        private Shell _shell;

        private ReplaceProgramInEcuSimple _replaceProgramInEcuSimpleWindow;

        /// <summary>
        /// Kept so StartMode can hide the start window after a mode has been picked.
        /// </summary>
        private SelectStartModeWindow _selectedStartModeWindow;

        private ModeHandler()
        {
            RalsaviaManager.Instance.SwitchViewEvent += InstanceSwitchViewEvent;
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ModeHandler Instance
        {
            get
            {
                return _instance ?? (_instance = new ModeHandler());
            }
        }

        /// <summary>
        /// Gets or sets the type of the mode.
        /// </summary>
        /// <value>The type of the mode.</value>
        public Mode Mode { get; set; }

        /// <summary>
        /// Gets or sets the type of the start.
        /// </summary>
        /// <value>The type of the start.</value>
        public StartType StartType { get; set; }

        /// <summary>
        /// Gets or sets the TaskExecutionResult
        /// </summary>
        public TaskExecutionResult TaskExecutionResult { get; set; }

        /// <summary>
        /// Determines whether [is in fault search mode].
        /// </summary>
        public bool IsInFaultSearchMode()
        {
            return Mode == Mode.FaultSearch || Mode == Mode.FaultSearchWithInput || Mode == Mode.FaultSearchWithOutput;
        }

        /// <summary>
        /// Determines whether [is in write program to ecu mode].
        /// </summary>
        public bool IsInWriteProgramToEcuMode()
        {
            return Mode == Mode.WriteProgramToEcu;
        }

        /// <summary>
        /// Determines whether [is in upload bic program and save as file mode].
        /// </summary>
        public bool IsInUploadBicProgramAndSaveAsFileMode()
        {
            return Mode == Mode.UploadBicProgramAndSaveAsFile;
        }

        /// <summary>
        /// Determines whether [is in edit bic program mode].
        /// </summary>
        public bool IsInEditBicProgramMode()
        {
            return Mode == Mode.EditBicProgram;
        }

        /// <summary>
        /// Shows the startup dialog.
        /// </summary>
        public void ShowStartUpDialog()
        {
            _selectedStartModeWindow = new SelectStartModeWindow();
            _selectedStartModeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // ShowDialog blocks until the window closes; the field lets StartMode collapse it
            // later.
            _selectedStartModeWindow.ShowDialog();
        }

        /// <summary>
        /// Starts the mode.
        /// </summary>
        public void StartMode()
        {
            if (_selectedStartModeWindow != null)
            {
                _selectedStartModeWindow.Visibility = Visibility.Collapsed;
            }

            switch (Mode)
            {
                case Mode.WriteProgramToEcu:
                    // With OnExplicitShutdown the application no longer ends when its windows
                    // close; making this window MainWindow also makes it the owner of the browse
                    // dialog it opens.
                    Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                    _replaceProgramInEcuSimpleWindow = new ReplaceProgramInEcuSimple();
                    _replaceProgramInEcuSimpleWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Application.Current.MainWindow = _replaceProgramInEcuSimpleWindow;
                    _replaceProgramInEcuSimpleWindow.ShowDialog();
                    break;
                case Mode.FaultSearch:
                    RalsaviaManager.Instance.StartFaultSearchMode();
                    break;
                case Mode.FaultSearchWithOutput:
                    // The fault search result is kept in TaskExecutionResult, which
                    // ReplaceProgramInEcuSimple also reads.
                    TaskExecutionResult = RalsaviaManager.Instance.StartFaultSearchModeFromOutput(ArgumentParser.Instance.OutputName);
                    break;
                case Mode.FaultSearchWithInput:
                    TaskExecutionResult = RalsaviaManager.Instance.StartFaultSearchModeFromInput(ArgumentParser.Instance.InputName);
                    break;
                case Mode.UploadBicProgramAndSaveAsFile:
                    RalsaviaManager.Instance.ReadFromEcuAndSaveAsFile();
                    break;
                default:
                    // Every other mode, EditBicProgram included, opens the editor shell; Closed is
                    // hooked so placement is saved and the field cleared when it closes.
                    _shell = new Shell();
                    Application.Current.MainWindow = _shell;
                    _shell.Closed += ShellClosed;
                    ShowShell(new LogicProgUserControl());
                    break;
            }
        }

        /// <summary>
        /// Shows the shell.
        /// </summary>
        private void ShowShell(object content)
        {
            // Builds a shell when none is open, as after a view switch once the previous shell has
            // closed.
            if (_shell == null)
            {
                _shell = new Shell();
                _shell.Closed += ShellClosed;
            }
            _shell.SetContent(content);
            LoadSettings();
            SizeToFit(_shell);
            MoveIntoView(_shell);

            // A shell that is already showing just receives the new content; otherwise ShowDialog
            // blocks until the shell closes.
            if (!_shell.IsLoaded)
            {
                _shell.ShowDialog();
            }
        }

        /// <summary>
        /// Shells the closed.
        /// </summary>
        private void ShellClosed(object sender, EventArgs e)
        {
            // SaveSettings reads the shell's size and position, so it runs before the field is
            // cleared; clearing it makes the next ShowShell build a new shell.
            _shell.Closed -= ShellClosed;
            SaveSettings();
            _shell = null;
        }

        /// <summary>
        /// Makes sure that the window will not be to large for the screen
        /// </summary>
        /// <param name="w">window to handle</param>
        public void SizeToFit(Window w)
        {
            // The virtual screen is the bounding box of all monitors. Example: on a 1920 by 1080
            // desktop a window 1200 high is cut to 1080.
            if (w.Height > SystemParameters.VirtualScreenHeight)
            {
                w.Height = SystemParameters.VirtualScreenHeight;
            }

            if (w.Width > SystemParameters.VirtualScreenWidth)
            {
                w.Width = SystemParameters.VirtualScreenWidth;
            }
        }

        /// <summary>
        /// Makes sure that the window will be totally in the visible screen area
        /// </summary>
        /// <param name="w">window to handle</param>
        public void MoveIntoView(Window w)
        {
            if (w.Height > SystemParameters.VirtualScreenHeight)
            {
                w.Height = SystemParameters.VirtualScreenHeight;
            }

            if (w.Width > SystemParameters.VirtualScreenWidth)
            {
                w.Width = SystemParameters.VirtualScreenWidth;
            }

            // After the size clamp the window is shifted, not shrunk, to fit. Example: screen top
            // 0 and height 1080, window top 900 and height 400: 900 + 400 exceeds 1080, so top
            // becomes 680.
            if (w.Top < SystemParameters.VirtualScreenTop)
            {
                w.Top = SystemParameters.VirtualScreenTop;
            }
            else if (w.Top + w.Height > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
            {
                w.Top = SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight - w.Height;
            }

            // Same rule horizontally, with the left edge checked before the right.
            if (w.Left < SystemParameters.VirtualScreenLeft)
            {
                w.Left = SystemParameters.VirtualScreenLeft;
            }
            else if (w.Left + w.Width > SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth)
            {
                w.Left = SystemParameters.VirtualScreenLeft + SystemParameters.VirtualScreenWidth - w.Width;
            }
        }

        /// <summary>
        /// Saves the settings.
        /// </summary>
        private void SaveSettings()
        {
            // With no shell only the settings store is saved, so the last stored placement
            // remains.
            if (_shell != null)
            {
                Settings.Default.Width = _shell.Width;
                Settings.Default.Height = _shell.Height;
                Settings.Default.Top = _shell.Top;
                Settings.Default.Left = _shell.Left;
                Settings.Default.WindowState = _shell.WindowState;
            }

            Settings.Default.Save();
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        private void LoadSettings()
        {
            if (_shell == null)
            {
                return;
            }
            
            // Stored values are applied to the shell as they are.
            _shell.Top = Settings.Default.Top;
            _shell.Left = Settings.Default.Left;
            _shell.Width = Settings.Default.Width;
            _shell.Height = Settings.Default.Height;
            _shell.WindowState = Settings.Default.WindowState;
        }

        /// <summary>
        /// Instances the switch view event.
        /// </summary>
        private void InstanceSwitchViewEvent(object sender, EventArgs e)
        {
            // Views of other types are ignored.
            if (sender is LogicProgUserControl)
            {
                ShowShell(sender);
            }
        }
    }
}
