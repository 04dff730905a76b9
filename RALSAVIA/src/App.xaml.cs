/*
 * Prepares the process before any window opens and turns the outcome of the run into an exit code.
 * The constructor points the working directory at the executable's folder, loads local and global
 * configuration, starts a timestamped file log, prunes old log folders and sets the culture.
 * ApplicationStartup then parses the arguments into a mode and a preset result, stops if an
 * updater or another copy holds its named mutex, applies the skin, runs the chosen mode and always
 * shuts down afterwards. ApplicationExit converts the result held by ModeHandler into the exit
 * code, so whatever sets that result during the run decides how the process ends.
 */
namespace Ixrano.RALSAVIA.Application
{
    using System;
    using System.Collections;
    using System.Windows;
    using System.IO;
    using System.Globalization;
    using System.Linq;
    using System.Threading;

    using Ixrano.Taldanex.Infrastructure.Logging;
    using Ixrano.Taldanex.LogFramework;
    using Ixrano.Taldanex.MVVMFramework.Converters;
    using Ixrano.Taldanex.ResourceFramework;
    using Ixrano.Taldanex.ApplicationFramework;
    using Ixrano.Taldanex.UpdateFramework.FileSystem;
    using Ixrano.Taldanex.UpdateFramework;

    using Skin;

    using PresentationFramework;
    using Infrastructure.Configuration;
    using ConfigurationProperties;
    using Update;
    using RALSAVIA.Resource;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        //Used in case the log file needs to be sorted
        public class DateTimeComparer : IComparer
        {
            /// <summary>
            /// Chosen once at construction; false keeps the natural order, with the oldest
            /// timestamp first.
            /// </summary>
            private readonly bool _sortDescending;

            public DateTimeComparer(bool descending)
            {
                _sortDescending = descending;
            }

            /// <summary>
            /// Both arguments must be boxed DateTime values, otherwise the cast throws
            /// InvalidCastException; descending order comes from swapping the operands rather than
            /// negating the result.
            /// </summary>
            public virtual int Compare(object x, object y)
            {
                DateTime dtx = (DateTime)x;
                DateTime dty = (DateTime)y;
                if (!_sortDescending)
                {
                    return dtx.CompareTo(dty);
                }
                else
                {
                    return dty.CompareTo(dtx);
                }
            }
        }

        /// <summary>
        /// Exception Message to execute in case of crash.
        /// </summary>
        private const string UnexpectedExceptionMessage = "An unexpected program error occured.\nPlease, do the the following in the given order:\n1. Save a backup of current RALSAVIA log file before restarting\n2. Restart RALSAVIA\n3. If problem remains, please contact Help Desk";

        /// <summary>
        /// Held from ApplicationStartup for the lifetime of the process, so a second launch finds
        /// the named mutex already created and stops.
        /// </summary>
        private Mutex _instanceMutex;
        
        private ResourceDictionary _resourceDictionary;

        /// <summary>
        /// Keeps the dictionary that ApplySkin merged, so a later call can remove exactly that
        /// instance before adding the next skin.
        /// </summary>
        private System.Windows.ResourceDictionary _skinResourceDictionary;

        /// <summary>
        /// The Global\\ prefix puts the name in the machine-wide namespace, so an updater running
        /// in another user session is detected as well.
        /// </summary>
        private const string runnerMutexName = "Global\\UpdaterunnerMutex";
        private const string finalMutexName = "Global\\TALDANEX3ToolTALDANEX3ConfiguratorMutex";
        private Mutex _runnerMutex;
        private Mutex _taldanexMutex;

        /// <summary>
        /// Concstructor for App.
        /// Sets the current culture and initializes logging
        /// </summary>
        private App()
        {
            // Everything below resolves paths from the executable's folder, not from the folder
            // the process was started in.
            string currentDirectory = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string globalCconfigFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixrano", "RALSAVIA");

            //Make sure the unit assemblies are loaded
            var dummy = Ixrano.Units.Interface.PhysicalQuantity.Length;
            var dummy2 = new Ixrano.Units.Repository.RalsaviaSI(0, "RALSAVIA-SI");

            // Must run before GetMediaRootPath, which resolves its relative path against the
            // current directory.
            Environment.CurrentDirectory = currentDirectory ?? string.Empty;
            // InitializeLogging reads this property back to restore the working directory, so it
            // has to be stored before logging starts.
            Current.Properties.Add("WorkingDirectory", Environment.CurrentDirectory);

            string mediaRootPath = GetMediaRootPath();
            Html2FlowdocumentConverter.DefaultConversionSettings.MediaRootPath = new Uri(mediaRootPath);

            // These properties point at the local RalsaViaApplication.config and the media folder;
            // they are also handed to the update setup below.
            ResourceFrameworkConfigurationProperties resourceFrameworkConfigurationProperties = new ResourceFrameworkConfigurationProperties(currentDirectory + "\\RalsaViaApplication.config", mediaRootPath);
            Factory.Properties = resourceFrameworkConfigurationProperties;

            string localConfigPath = Path.Combine(currentDirectory, "RalsaViaApplication.config");
            string globalConfigPath = Path.Combine(globalCconfigFolder, "RalsaviaApplicationGlobal.config");
            ConfigurationProperties.IConfigurationReaderWriter localConfigReaderWriter = new ConfigurationProperties.ConfigurationReaderWriter(localConfigPath);
            // The local and global configurations must be in place before InitializeLogging and
            // CleanUpInLogFilesDirectory, because both read the log folder and file names from
            // Configuration.
            Infrastructure.Configuration.ConfigurationManager.Configuration = new Ixrano.RALSAVIA.Application.ConfigurationProperties.Configuration(localConfigReaderWriter);

            // The global configuration keeps only keys it has: a first start gets the shipped one.
            if (!File.Exists(globalConfigPath))
            {
                Directory.CreateDirectory(globalCconfigFolder);
                File.Copy(Path.Combine(currentDirectory, "RalsaviaApplicationGlobal.config"), globalConfigPath);
            }

            ConfigurationProperties.IConfigurationReaderWriter globalConfigReaderWriter = new ConfigurationProperties.ConfigurationReaderWriter(globalConfigPath);
            Infrastructure.Configuration.ConfigurationManager.GlobalConfiguration = new ConfigurationProperties.GlobalConfiguration(globalConfigReaderWriter);

            InitializeLogging();


            //This function may not even be needed anymore. It refers to a feature in the TALDANEX3Configurator application that does not exist anymore.
            CleanUpInLogFilesDirectory();
            
            // Decryption and update setup only happen when the TALDANEX3 configuration is present;
            // otherwise neither the key nor updates are configured here.
            if (PropertiesHandler.DoesTaldanex3ApplicationConfigExist)
            {
                ResourceFrameworkConfigurationProperties taldanex3ResourceFrameworkConfigurationProperties = new ResourceFrameworkConfigurationProperties(currentDirectory + "\\TALDANEX3Application.config", mediaRootPath);
                Factory.DecryptionKey = taldanex3ResourceFrameworkConfigurationProperties.ApplicationVersion; //TALDANEX3Application.config encrypted with this key
                
                new UpdateManager(new Taldanex3UpdateConfiguration(), new FileSystemCommunicator(), new UpdateFactory()).SetupUpdates(resourceFrameworkConfigurationProperties);
            }
            // The language is copied into the configuration before the culture is set, and
            // developer mode is passed along to the culture setup.
            string currentLanguage = PropertiesHandler.CurrentRalsaviaLanguage;
            ConfigurationManager.Configuration.Language = currentLanguage;
            LocaleManager.SetupCulture(currentLanguage, ConfigurationManager.Configuration.DeveloperMode);
        }

        /// <summary>
        /// Method called by AppStartup. This is where RALSAVIA starts.
        /// </summary>
        /// <param name="sender">Object that calls this method</param>
        /// <param name="e">Event arguments</param>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {

            try
            {
                // The parsed mode and a default result are set first, so every later failure
                // branch can overwrite the result that ApplicationExit turns into an exit code.
                ArgumentParser.Instance.ParseArgumentList(e.Args.ToList());
                ModeHandler.Instance.Mode = ArgumentParser.Instance.ParsedMode;
                ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.TaskExecuted;
                // These two modes start pessimistic: unless the run later records success, they
                // end with exit code -2 or -3 instead of 0.
                if (ModeHandler.Instance.Mode == Mode.ModeFixAndWrite)
                {
                    ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.NoSpaDone;
                }
                else if (ModeHandler.Instance.Mode == Mode.FaultSearchWithOutput)
                {
                    ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.FaultSearchNotSuccessfull;
                }

                bool startedOnline = GetIfRalsaviaIsStartedOnline();
                RalsaviaManager.Instance.IsStartedOnline = startedOnline;

                Taldanex.ApplicationFramework.Job.Instance.AddProcess(System.Diagnostics.Process.GetCurrentProcess().Id);

                Thread.CurrentThread.SetApartmentState(ApartmentState.STA);

                // Leaves before the skin, the instance mutex or any window is touched, and the
                // preset result still decides the exit code.
                if (UpdateIsRunning())
                {
                    Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Update is running. Aborting!");
                    Current.Shutdown();
                    return;
                }

                Infrastructure.Configuration.Skins selectedSkin = ConfigurationManager.Configuration.DefaultSkin;

                ApplySkin(selectedSkin.ToString());
                

                //Start application.
                //Mutex for instance of application
                bool firstInstance;
                // initiallyOwned true makes this process the owner when it creates the mutex;
                // firstInstance is false when another process already created it.
                _instanceMutex = new Mutex(true, "Global\\RalsaviaInstanceMutex", out firstInstance);
                if (!firstInstance)
                {
                    //Tell the user that the application already is running
                    _resourceDictionary = new ResourceDictionary { Source = new Uri("RALSAVIA;component/Resources/Resources.xaml", UriKind.RelativeOrAbsolute) };
                    string appIsRunningMessage = string.Empty;
                    if (_resourceDictionary.Contains("AppRunning"))
                    {
                        appIsRunningMessage = _resourceDictionary["AppRunning"].ToString();
                    }

                    string title = string.Empty;
                    if (_resourceDictionary.Contains("Ralsavia"))
                    {
                        title = _resourceDictionary["Ralsavia"].ToString();
                    }
                    
                    PresentationFramework.ExtendedMessageBox.SafeShow(appIsRunningMessage, title, ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Warning);
                    ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.GeneralRalsaviaError;

                    Current.Shutdown();
                    return;
                }

                SystemInfo.LogSystemInfo();

                //Keep mutex alive for the entire duration
                GC.KeepAlive(_instanceMutex);

                // From here on, closing windows no longer ends the application; only an explicit
                // Shutdown does, and the finally block provides it.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;

                // The startup dialog appears only when the setting allows it, no mode came from
                // the arguments and the start was not online; otherwise the parsed mode is started
                // directly.
                if (Ixrano.RALSAVIA.Application.Properties.Settings.Default.ShowStartUpDialog &&
                    (ModeHandler.Instance.Mode == Mode.NoModeSet) &&
                    startedOnline == false)
                {
                    ModeHandler.Instance.ShowStartUpDialog();
                }
                else
                {
                    ModeHandler.Instance.StartMode();
                }

                if (ConfigurationManager.Configuration.RDMode)
                {
                    Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Application is in R&D Mode");
                }
            }
            catch (Exception exception)
            {
                // Any exception during startup marks the run as crashed, is logged if possible and
                // sets the result to GeneralRalsaviaError, so the process exits with -1 after the
                // error box.
                RalsaviaManager.Instance.HasCrashed = true;

                // Only if log handler is initialized
                try
                {
                    Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteFatalLogEvent("An unexpected program error has occurred: " + exception.Message + Environment.NewLine + Environment.NewLine + exception.StackTrace);
                }
                catch(Exception)
                { }

                ModeHandler.Instance.TaskExecutionResult = TaskExecutionResult.GeneralRalsaviaError;

                ShowProgramError(UnexpectedExceptionMessage);
            }
            finally
            {
                // Runs on every path, including the early returns that already called
                // Current.Shutdown, so the application ends once the chosen mode returns.
                Shutdown();
            }
        }
        /// <summary>
        /// Swaps the skin: the previously merged dictionary is removed and the new one is inserted
        /// at index 0, where later merged dictionaries take precedence over it on key lookups. Any
        /// failure is caught and startup continues.
        /// </summary>
        private void ApplySkin(string skinName)
        {
            try
            {
                if(_skinResourceDictionary != null)
                {
                    Current.Resources.MergedDictionaries.Remove(_skinResourceDictionary);
                    _skinResourceDictionary = null;
                }
                var skinResourceDictionary = SkinLoader.Load(skinName);
                _skinResourceDictionary = skinResourceDictionary;
                Current.Resources.MergedDictionaries.Insert(0, _skinResourceDictionary);
            }
            catch(Exception ex)
            {
                string errorMessage = string.Format("Failed to load and/or apply skin. This affects the appearance (look and feel) of TALDANEX3Configurator. {0} {1}{2}{3}", ex.Message, ex.Source, Environment.NewLine, ex.StackTrace);
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(errorMessage);
            }
        }

        /// <summary>
        /// Probes the updater's named mutex without taking ownership. If the mutex already exists,
        /// another process is updating, so true is returned and the handle is kept open. Otherwise
        /// the handle just created is closed at once, so this process does not keep the name alive.
        /// </summary>
        private bool UpdateIsRunning()
        {
            bool firstinstance = true;
            _runnerMutex = new Mutex(false, runnerMutexName, out firstinstance);
            if(!firstinstance)
            {
                return true;
            }
            _runnerMutex.Close();
            return false;
        }

        /// <summary>
        /// In developer mode the online state comes from RalsaviaManager.ReadOnlineStatus; otherwise it
        /// is true only when the parsed start type is Online.
        /// </summary>
        private bool GetIfRalsaviaIsStartedOnline()
        {
            if (ConfigurationManager.Configuration.DeveloperMode == true)
            {
                return RalsaviaManager.Instance.ReadOnlineStatus();
            }
            return ArgumentParser.Instance.StartType == StartType.Online;
        }

        // Displays error message
        private void ShowProgramError(string error)
        {
            MessageBox.Show(error, "Program Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Resolves the common media folder (Utils.MediaPath, beside the executable) and returns a
        /// full path used as the HTML media root.
        /// </summary>
        private string GetMediaRootPath()
        {
            return Path.Combine(Utils.MediaPath, "common") + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Method called when RALSAVIA is being shut down
        /// </summary>
        /// <param name="sender">Obejct that calls this method</param>
        /// <param name="e">Exit event argument</param>
        private void ApplicationExit(object sender, ExitEventArgs e)
        {
            // Maps the run's result to the exit code: TaskExecuted gives 0, GeneralRalsaviaError -1,
            // NoSpaDone -2, FaultSearchNotSuccessfull -3, OutputNotFound -4 and InputNotFound -5.
            // Any other result keeps the code the shutdown call supplied.
            if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.TaskExecuted)
            {
                e.ApplicationExitCode = 0;
            }
            else if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.GeneralRalsaviaError)
            {
                e.ApplicationExitCode = -1;
            }
            else if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.NoSpaDone)
            {
                e.ApplicationExitCode = -2;
            }
            else if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.FaultSearchNotSuccessfull)
            {
                e.ApplicationExitCode = -3;
            }
            else if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.OutputNotFound)
            {
                e.ApplicationExitCode = -4;
            }
            else if (ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.InputNotFound)
            {
                e.ApplicationExitCode = -5;
            }
            Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent("RALSAVIA ended with exit code: " + e.ApplicationExitCode);
        }

        /// <summary>
        /// Sets up logging for RALSAVIA
        /// </summary>
        private void InitializeLogging()
        {
            try
            {
                //Logger!
                CultureInfo culture = new CultureInfo("sv-SE", true);
                // Each run logs into its own folder named by start time in this format;
                // CleanUpInLogFilesDirectory parses folder names with the same format and culture,
                // so the two must stay in step.
                var datetimeForLogFiles = DateTime.Now.ToString("yyyy-MM-dd-HHmmss", culture);

                string directoryForLogFiles = ConfigurationManager.Configuration.LogFilePath;
                string messageLogFile = ConfigurationManager.Configuration.MessageLogFile;
                // LogFilePath is concatenated without a separator, so it has to end with one for
                // the timestamp to become a subfolder that holds MessageLogFile.
                var logPath = directoryForLogFiles + datetimeForLogFiles + "\\" + messageLogFile;

                // Restores the executable folder as the working directory before the file target
                // is created, using the value the constructor stored.
                Environment.CurrentDirectory = Current.Properties["WorkingDirectory"] as string ?? string.Empty;
                ILogTarget logTarget = LogHandlerFactory.CreateFileLogTarget(LogType.CommonLogger, logPath);
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.RegisterLogTarget(logTarget);
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent("Logging initialized", "RALSAVIA");
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteDeveloperLogEvent("Log ID: " + LogHandlerFactory.LogGuid);
            }
            catch (Exception)
            {
                //DO NOTHING IF THE LOGGING CANT BE INITIALIZED
            }
        }

        /// <summary>
        /// Keeps the four newest timestamped log folders under LogFilePath and deletes the older
        /// ones. Folders whose names do not parse as timestamps are never touched, and any error is
        /// logged and ends the cleanup early.
        /// </summary>
        private static void CleanUpInLogFilesDirectory()
        {
            try
            {
                // Timestamps are sorted oldest first and the last four are cut from the list,
                // leaving only those to delete. With six folders the count minus four is 2,
                // RemoveRange(2, 4) drops the four newest and the two oldest are deleted; with
                // four or fewer folders nothing is removed.
                ArrayList logFileTimes = new ArrayList();
                CultureInfo culture = new CultureInfo("sv-SE", true);

                string directoryForLogFiles = ConfigurationManager.Configuration.LogFilePath;
                DirectoryInfo directoryInfo = new DirectoryInfo(directoryForLogFiles);
                if (!directoryInfo.Exists) return;

                //Collect all Log file timestamps
                foreach (DirectoryInfo dir in directoryInfo.GetDirectories())
                {
                    try
                    {
                        DateTime logFileTimestamp = DateTime.ParseExact(dir.Name, "yyyy-MM-dd-HHmmss", culture);
                        logFileTimes.Add(logFileTimestamp);
                    }
                    catch (FormatException)
                    {
                        //Ignore folders with wrong formatting
                    }
                }

                //Sort the array
                logFileTimes.Sort(new App.DateTimeComparer(false));

                //Get how many log files that needs to be removed
                int deleteRange = logFileTimes.Count - 4;

                //Delete oldest logfiles
                if (deleteRange > 0)
                {
                    //Keep the newest log files out of the list
                    logFileTimes.RemoveRange(deleteRange, 4);

                    foreach (DateTime logfile in logFileTimes) //Remaining log files
                    {
                        var matchingFile = logfile.ToString("yyyy-MM-dd-HHmmss", culture);
                        // Each timestamp is turned back into its folder name and matched against a
                        // fresh directory listing, and the match is deleted recursively together
                        // with its log files.
                        foreach (DirectoryInfo dir in directoryInfo.GetDirectories())
                        {
                            if (dir.Name == matchingFile)
                            {
                                dir.Delete(true);
                                break;
                            }
                        }
                    }
                }
            }
            catch (IOException fio)
            {
                // Logged as information only and not rethrown, so startup continues after a failed
                // deletion.
                var message = "The log file could not be deleted \'System::IO::IOException\' occured " + fio.Message;
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(message);
                return;
            }
            catch (System.Security.SecurityException stre)
            {
                var message = "The log file could not be deleted \'SecurityException\' occured " + stre.Message;
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(message);
                return;
            }
            catch (FormatException ae)
            {
                var message = "The log file could not be deleted \'FormatException\' occured " + ae.Message;
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(message);
                return;
            }
            catch (Exception e)
            {
                var message = "The log file could not be deleted \'Exception\' occured " + e.Message;
                Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(message);
                return;
            }
        }
    }
}
