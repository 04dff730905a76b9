using Ixrano.RALSAVIA.Application.ExternalInformationReader;
using Ixrano.RALSAVIA.Application.FaultSearch;
using Ixrano.RALSAVIA.Application.View;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit;
using Ixrano.RALSAVIA.Application.ViewModels.SelectVehicle;
using static Ixrano.RALSAVIA.Communication.CommunicationFactory;
using Ixrano.RALSAVIA.DiagnosticInterface;
using Ixrano.RALSAVIA.FileHandler;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Communication;
using Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.Product;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using ToolBoxItems = Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.Serialize;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;
using SopsLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using DownloadBicProjectResult = Ixrano.RALSAVIA.Infrastructure.Communication.Diagnostic.DownloadBicProjectResult;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Single shared instance, reachable only through Instance because the constructor is private.
    /// Raises PropertyChanged for the tool-box trees, alias visibility, IsEolProgrammed and
    /// LatestProjectDirectoryPath so bound views refresh; the other properties change without
    /// notification.
    /// </summary>
    public class ProjectHandler : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy with its default mode creates the handler once, on the first read of Instance, even
        /// when several threads read it at the same time. The constructor's settings reads and
        /// singleton lookups therefore happen at that first read.
        /// </summary>
        private static readonly Lazy<ProjectHandler> _instance = new Lazy<ProjectHandler>(() => new ProjectHandler());

        /// <summary>
        /// Backing fields for the tool-box trees. OnProjectLoaded copies them from the project
        /// configuration and its signal configuration manager, and CloseProject sets the master
        /// hardware and signal trees back to null.
        /// </summary>
        private ToolBoxItems.HierArchicalCategory _masterHardwareTree;
        private ToolBoxItems.HierArchicalCategory _signalTree;
        private ToolBoxItems.HierArchicalCategory _switchTree;
        private ToolBoxItems.HierArchicalCategory _externalCanTree;
        private ToolBoxItems.HierArchicalCategory _connectedVehicleTree;
        /// <summary>
        /// Mirrors the state last pushed to the tool-box status manager by HideAliases;
        /// CloseProject resets it to false.
        /// </summary>
        private bool _areSignalAliasesHidden;
        /// <summary>
        /// Read from the vehicle by OnProjectLoaded when started online; offline it keeps whatever
        /// value it last had.
        /// </summary>
        private bool _isEolProgrammed;

        /// <summary>
        /// Last used folders, seeded from user settings in the constructor; each property setter
        /// writes its value straight back to settings.
        /// </summary>
        private string _latestProjectDirectoryPath;
        private string _latestSignalDefinitionDirectoryPath;
        private string _latestLibraryDirectoryPath;

        /// <summary>
        /// Builds the handler once for the Lazy instance. It wires up the shared project, manager
        /// and diagnostic dispatcher, creates the bound collections, and restores the last used
        /// folders with fallbacks.
        /// </summary>
        private ProjectHandler()
        {
            // These three are assigned before WriteBicProgramHandler is created, because its
            // constructor receives them along with this handler.
            this.Project = Logic.Project.Instance;
            this.RalsaviaManager = RalsaviaManager.Instance;
            this.DiagnosticCommunicationDispatcher = CommunicationManager.DiagnosticCommunicationDispatcher;
            this.WriteBicProgramHandler = new WriteBicProgramHandler(this.Project, this, this.DiagnosticCommunicationDispatcher, this.RalsaviaManager, Ixrano.Taldanex.ApplicationFramework.AccessInternet.Factory.GetCheckInternet());
            this.DialogServices = new ViewModels.DialogServices.DialogServices();

            // Both collections are get-only and are only cleared and refilled afterwards, so bound
            // views keep the same instance for the life of the application.
            this.ExpansionUnitExecutions = new ObservableCollection<ExpansionUnitExecutionViewModel>();
            this.AvailableOperators = new ObservableCollection<ToolBoxItem>();

            // Going through the setters rather than the fields means each value read from settings
            // is saved back at once. LatestProjectDirectoryPath also raises PropertyChanged, which
            // nobody can have subscribed to while the constructor is still running.
            this.LatestProjectDirectoryPath = Ixrano.RALSAVIA.Application.Properties.Settings.Default.LatestDirectoryPath;
            this.LatestLibraryDirectoryPath = Ixrano.RALSAVIA.Application.Properties.Settings.Default.LatestLibraryDirectoryPath;
            this.LatestSignalDefinitionsDirectoryPath = Ixrano.RALSAVIA.Application.Properties.Settings.Default.LatestSignalDefinitionsDirectoryPath;

            // A saved folder that is empty or no longer exists falls back to the default. For
            // example, a saved path to a deleted folder is replaced by
            // CommonPaths.ProjectFilesPath, and the setter persists that replacement. The check
            // reads the settings value, which equals the property just assigned.
            if (string.IsNullOrEmpty(this.LatestProjectDirectoryPath) || !Directory.Exists(Properties.Settings.Default.LatestDirectoryPath))
            {
                this.LatestProjectDirectoryPath = CommonPaths.ProjectFilesPath;
            }

            // Same fallback for the logic-diagram library folder, defaulting to
            // CommonPaths.LogicDiagramLibraryPath.
            if (string.IsNullOrEmpty(this.LatestLibraryDirectoryPath) || !Directory.Exists(Properties.Settings.Default.LatestLibraryDirectoryPath))
            {
                this.LatestLibraryDirectoryPath = CommonPaths.LogicDiagramLibraryPath;
            }

            // Same fallback for the signal-definition folder, defaulting to
            // CommonPaths.SignalDefinitionsLibraryPath.
            if (string.IsNullOrEmpty(this.LatestSignalDefinitionsDirectoryPath) || !Directory.Exists(Properties.Settings.Default.LatestSignalDefinitionsDirectoryPath))
            {
                this.LatestSignalDefinitionsDirectoryPath = CommonPaths.SignalDefinitionsLibraryPath;
            }
        }

        /// <summary>
        /// Raised last in OnProjectLoaded, after trees, operators and expansion units are rebuilt,
        /// so handlers see the new project's structures.
        /// </summary>
        public delegate void ProjectLoadedEventHandler();
        public event ProjectLoadedEventHandler ProjectLoaded;

        /// <summary>
        /// Raised last in CloseProject, after the project and the bound collections have been
        /// cleared.
        /// </summary>
        public delegate void ProjectClosedEventHandler();
        public event ProjectClosedEventHandler ProjectClosed;

        public static ProjectHandler Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// The same object as Logic.Project.Instance, captured once; every load, save and close
        /// here goes through it.
        /// </summary>
        public Logic.Project Project { get; }

        public RalsaviaManager RalsaviaManager { get; }

        public IDiagnosticCommunicationDispatcher DiagnosticCommunicationDispatcher { get; }

        public ViewModels.DialogServices.IDialogServices DialogServices { get; }

        /// <summary>
        /// Created in the constructor with this handler. LoadFromVehicle resets its ReplaceFids and
        /// ExternalBicFidsItems, and CreateExternalFids fills them from the fids read from the
        /// vehicle.
        /// </summary>
        public WriteBicProgramHandler WriteBicProgramHandler { get; }

        /// <summary>
        /// Persisted on every assignment, including the constructor's fallback and the folders
        /// chosen in OpenProject or the root-path browser. It raises PropertyChanged first and then
        /// saves the settings.
        /// </summary>
        public string LatestProjectDirectoryPath
        {
            get => _latestProjectDirectoryPath;

            set
            {
                _latestProjectDirectoryPath = value;

                this.OnPropertyChanged(nameof(LatestProjectDirectoryPath));

                Properties.Settings.Default.LatestDirectoryPath = _latestProjectDirectoryPath;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Persisted to user settings on every assignment.
        /// </summary>
        public string LatestLibraryDirectoryPath
        {
            get => _latestLibraryDirectoryPath;

            set
            {
                _latestLibraryDirectoryPath = value;

                Properties.Settings.Default.LatestLibraryDirectoryPath = _latestLibraryDirectoryPath;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Persisted to user settings on every assignment; the constructor falls back to
        /// CommonPaths.SignalDefinitionsLibraryPath when the saved folder is missing.
        /// </summary>
        public string LatestSignalDefinitionsDirectoryPath
        {
            get => _latestSignalDefinitionDirectoryPath;

            set
            {
                _latestSignalDefinitionDirectoryPath = value;

                Properties.Settings.Default.LatestSignalDefinitionsDirectoryPath = _latestSignalDefinitionDirectoryPath;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Opens a folder browser at the latest project folder, or at the default project folder
        /// when that is null. It stores the chosen folder only when the user confirms, and the
        /// setter then persists it.
        /// </summary>
        private void ChangeSelectedRootPath()
        {
            string path;
            string selectedRootPath = this.LatestProjectDirectoryPath ?? CommonPaths.ProjectFilesPath;
            if (this.DialogServices.BrowseForDirectory(selectedRootPath, out path))
            {
                this.LatestProjectDirectoryPath = path;
            }
        }

        private ICommand _chooseRootPathCommand;
        /// <summary>
        /// Created on the first read and cached in _chooseRootPathCommand. Its can-execute
        /// predicate always returns true, so the command is never disabled.
        /// </summary>
        public ICommand SelectRootPathCommand
        {
            get
            {
                return _chooseRootPathCommand ?? (
                    _chooseRootPathCommand = new RelayCommand(param =>
                {
                    this.ChangeSelectedRootPath();
                },
                    param => { return true; }));
            }
        }

        /// <summary>
        /// Each simulation call builds a fresh SchemaSimulator from the project's language manager
        /// and unit system and runs it on the current canvas only; nothing is cached between calls.
        /// </summary>
        public InteractiveSimulation StartInteractiveSimulation()
        {
            return new SchemaSimulator(this.Project.LanguageManager, this.Project.UnitSystem).RunInteractive(this.Project.CurrentCanvas);
        }

        /// <summary>
        /// Live mode also takes the diagnostic dispatcher and the unit systems of the product's
        /// configuration package, so it needs a product set on the project.
        /// </summary>
        public LiveSimulation StartLiveSimulation()
        {
            return new SchemaSimulator(this.Project.LanguageManager, this.Project.UnitSystem)
                .RunLive(this.DiagnosticCommunicationDispatcher, this.Project.CurrentCanvas, this.Project.Product.ConfigurationPackage.UnitSystems);
        }

        /// <summary>
        /// Runs the current canvas against the given snapshot bytes instead of live or interactive
        /// input.
        /// </summary>
        public SnapshotSimulation GetSnapshotSimulation(byte[] snapshot)
        {
            return new SchemaSimulator(this.Project.LanguageManager, this.Project.UnitSystem).RunSnapshot(this.Project.CurrentCanvas, snapshot);
        }

        /// <summary>
        /// Set by HideAliases after the status manager has been updated, and reset to false by
        /// CloseProject.
        /// </summary>
        public bool AreSignalAliasesHidden
        {
            get => _areSignalAliasesHidden;

            set
            {
                _areSignalAliasesHidden = value;
                this.OnPropertyChanged(nameof(AreSignalAliasesHidden));
            }
        }

        /// <summary>
        /// The tree setters are private: only OnProjectLoaded and CloseProject replace the trees,
        /// and each replacement raises PropertyChanged for its binding.
        /// </summary>
        public ToolBoxItems.HierArchicalCategory MasterHardwareTree
        {
            get => _masterHardwareTree;

            private set
            {
                _masterHardwareTree = value;
                this.OnPropertyChanged(nameof(MasterHardwareTree));
            }
        }

        public ToolBoxItems.HierArchicalCategory SwitchTree
        {
            get => _switchTree;

            private set
            {
                _switchTree = value;
                this.OnPropertyChanged(nameof(SwitchTree));
            }
        }

        public ToolBoxItems.HierArchicalCategory SignalTree
        {
            get => _signalTree;

            private set
            {
                _signalTree = value;
                this.OnPropertyChanged(nameof(SignalTree));
            }
        }

        public ToolBoxItems.HierArchicalCategory ExternalCanTree
        {
            get => _externalCanTree;

            private set
            {
                _externalCanTree = value;
                this.OnPropertyChanged(nameof(ExternalCanTree));
            }
        }

        public ToolBoxItems.HierArchicalCategory ConnectedVehicleTree
        {
            get => _connectedVehicleTree;

            private set
            {
                _connectedVehicleTree = value;
                this.OnPropertyChanged(nameof(ConnectedVehicleTree));
            }
        }

        /// <summary>
        /// CreateExpansionUnits only appends view models, so a previous project's entries are
        /// removed only by CloseProject. OpenProject, CreateNewProject, LoadFromVehicle and
        /// AddExpansionUnit call CloseProject before loading.
        /// </summary>
        public ObservableCollection<ExpansionUnitExecutionViewModel> ExpansionUnitExecutions { get; }

        /// <summary>
        /// CreateAvailableOperators clears and refills this from the configuration's operator
        /// manager on every load, and CloseProject clears it.
        /// </summary>
        public ObservableCollection<ToolBoxItem> AvailableOperators { get; }

        /// <summary>
        /// Marks that the user has chosen a save path. It is set by SaveProjectAs,
        /// MakeSureUserHasConfirmedProjectFilePath, CreateNewProject and the OpenProject overloads,
        /// and reset by CloseProject; while it is true, saving skips the path dialog.
        /// </summary>
        public bool HasUserConfirmedProjectFilePath { get; set; }

        public bool IsEolProgrammed
        {
            get => _isEolProgrammed;

            set
            {
                _isEolProgrammed = value;
                this.OnPropertyChanged(nameof(IsEolProgrammed));
            }
        }

        /// <summary>
        /// Read from the vehicle by OnProjectLoaded when online; unlike IsEolProgrammed it raises
        /// no change notification.
        /// </summary>
        public bool IsDemoModeVehicle { get; set; }

        /// <summary>
        /// Pushes the choice to the tool-box status manager first and records it afterwards, so
        /// AreSignalAliasesHidden notifies bindings only after the items have changed.
        /// </summary>
        public void HideAliases(bool hideAliases)
        {
            this.Project.ToolBoxItemStatusManager.HideAliases(hideAliases);
            this.AreSignalAliasesHidden = hideAliases;
        }

        /// <summary>
        /// Save-as always produces a .bic file: the .zbic extension is rewritten in the project
        /// name and path before the dialog opens, so a project named demo.zbic is offered as
        /// demo.bic. Only the name is restored when the dialog is cancelled or the save fails.
        /// </summary>
        public bool SaveProjectAs()
        {
            string oldProjectName = this.Project.ProjectName;
            this.Project.ProjectName = this.Project.ProjectName.Replace(".zbic", ".bic");
            this.Project.ProjectFilePath = this.Project.ProjectFilePath.Replace(".zbic", ".bic");

            // The dialog always starts in the default project folder, not in
            // LatestProjectDirectoryPath.
            var initialDirectory = CommonPaths.ProjectFilesPath;
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = ".bic",
                Filter = "BIC Project files (.bic)|*.bic",
                FileName = this.Project.ProjectName,
                InitialDirectory = initialDirectory
            };

            var result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                // Captured after the extension rewrite, so it holds the .bic form of the old path.
                // It enters the recent-files list only if a file exists there; for a project
                // opened as .zbic, that means only when a .bic of the same name sits beside it.
                string oldFilepath = this.Project.ProjectFilePath;
                // The new name is set before saving so the saved content carries it; the failure
                // branch below puts the old name back.
                this.Project.ProjectName = Path.GetFileName(saveFileDialog.FileName);

                if (!this.Project.SaveProject(saveFileDialog.FileName))
                {
                    this.Project.ProjectName = oldProjectName;
                    CommonInformationDialogs.ActOnErrorSavingProjectMessage();
                }
                else
                {
                    if(File.Exists(oldFilepath))
                    {
                        this.Project.RecentFilesHandler.Insert(oldFilepath);
                    }

                    // The project path moves to the new file only after a successful save. For
                    // example, saving a.bic as b.bic puts a.bic in the recent list and makes b.bic
                    // the current file.
                    this.Project.ProjectFilePath = saveFileDialog.FileName;
                    this.HasUserConfirmedProjectFilePath = true;
                }
            }
            else
            {
                this.Project.ProjectName = oldProjectName;
            }

            // Returns whether the dialog was confirmed; a false or null dialog result gives false.
            return result ?? false;
        }

        /// <summary>
        /// Only asks for a target path and writes nothing. It proposes the project name with .bic
        /// turned into .zbic, and returns null when the dialog is not confirmed.
        /// </summary>
        public string GetZbicPath()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = ".zbic",
                Filter = "ZBIC Project files (.zbic)|*.zbic",
                FileName = this.Project.ProjectName.Replace(".bic", ".zbic")
            };

            var result = saveFileDialog.ShowDialog();
            if (result != true)
            {
                return null;
            }

            return saveFileDialog.FileName;
        }

        /// <summary>
        /// Copies the compiled program text to the clipboard after three gates: an existing
        /// project, no validation errors in the language manager, and a compile that does not
        /// throw. Each failed gate tells the user and returns without touching the clipboard.
        /// </summary>
        public void GenerateAndCopyBicProgram()
        {
            if (!this.Project.ProjectExists)
            {
                return;
            }

            if (this.Project.LanguageManager.Bic.HasErrors)
            {
                ExtendedMessageBox.SafeShow(
                    "BIC Program contains one or more errors. Make sure that the project validates and try again.",
                    "RALSAVIA",
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);

                return;
            }

            Obvavia.IBicProgram bic;
            try
            {
                // Compile failures are logged with the full exception information and shown to the
                // user, not rethrown, so callers never see an exception from this step.
                bic = this.Project.LanguageManager.CompileBic();
            }
            catch (Exception e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(e));

                ExtendedMessageBox.SafeShow(
                    "An error occured when trying to compile the BIC Program.",
                    "RALSAVIA",
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);

                return;
            }

            // System.Windows.Clipboard needs a single-threaded apartment thread, so this method
            // has to run on the UI thread.
            System.Windows.Clipboard.SetText(bic.CompleteBicProgram);

            Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("BIC program copied to clipboard by user.");

            ExtendedMessageBox.SafeShow(
                "BIC Program has been copied to clipboard.",
                "RALSAVIA",
                ExtendedMessageBoxButton.OK,
                ExtendedMessageBoxImage.Information);
        }

        /// <summary>
        /// Turns a pasted program string into a new project. The string is parsed before anything
        /// else, so a parse error leaves the current project untouched.
        /// </summary>
        public void ReadBicProgram()
        {
            ReadBicProgramDialog readBicProgramDialog = new ReadBicProgramDialog { Owner = System.Windows.Application.Current.MainWindow };
            readBicProgramDialog.ShowDialog();
            if (readBicProgramDialog.DialogResult == false)
            {
                return;
            }

            string bicProgramString = readBicProgramDialog.BicProgramString;
            var factory = new Obvavia.BicProgramFactory();

            Obvavia.IBicProgram bicProgram;
            try
            {
                // Any parse exception is reported with one message and ends the import; the
                // exception itself is not logged.
                bicProgram = factory.CreateInstance(bicProgramString);
            }
            catch (Exception)
            {
                ExtendedMessageBox.SafeShow(
                "There was an error parsing the bic program string. Make sure to paste a correct value into the text box and try again",
                "Error parsing bic program string",
                ExtendedMessageBoxButton.OK,
                ExtendedMessageBoxImage.Error);
                return;
            }

            bool retry;
            do
            {
                retry = false;

                // Cancelling anything inside CreateNewProject ends the import without loading the
                // program.
                if (!this.CreateNewProject())
                {
                    return;
                }

                if (this.Project.SchemesAndStatuses.Count > 0)
                {
                    this.Project.DeleteSchema(this.Project.SchemesAndStatuses[0].SchemeName);
                }

                try
                {
                    this.Project.LanguageManager.DecompileBicProgram(bicProgram);
                }
                catch (Obvavia.Errors.Exceptions.DecompilationException e)
                {
                    retry = this.ShowRetryError(e.Message);
                }
                catch (Exception ex)
                {
                    // Other exceptions are only shown; retry stays false, so the loop ends.
                    ExtendedMessageBox.SafeShow(
                        "An error occured when trying to decompile the bic program: " + ex.Message,
                        "Error decompiling bic program string",
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Error);
                }
            }
            while (retry);

            // Builds the project's schemes from what the language manager now holds; it runs after
            // every loop exit that did not return early.
            this.Project.LoadProjectFromLanguageManager();
        }

        /// <summary>
        /// Exports, rather than copies, a file for SWS: the serialized project XML with two extra
        /// child elements. BicProgram holds the compiled program text and EncodedFids holds the
        /// encoded fids of the canvases. It uses the same existence, validation and compile gates
        /// as GenerateAndCopyBicProgram before showing a save dialog.
        /// </summary>
        public void GenerateAndCopyBicStringAndFids()
        {
            // Encoded before the gates below; null when no canvas holds a matching switch function
            // object.
            string fidsString = this.CreateBicFidsFromCanvas();

            if (!this.Project.ProjectExists)
            {
                return;
            }

            if (this.Project.LanguageManager.Bic.HasErrors)
            {
                ExtendedMessageBox.SafeShow(
                    "BIC Program contains one or more errors. Make sure that the project validates and try again.",
                    "RALSAVIA",
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);

                return;
            }

            Obvavia.IBicProgram bic;

            try
            {
                bic = this.Project.LanguageManager.CompileBic();
            }
            catch (Exception e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(e));

                ExtendedMessageBox.SafeShow(
                    "An error occured when trying to compile the BIC Program.",
                    "RALSAVIA",
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);

                return;
            }

            // Project.Instance is the same object as this.Project; the two extra elements are
            // appended to the root of its serialized XML.
            XElement serializedProject = Project.Instance.SerializeProject();
            XElement bicProgram = new XElement("BicProgram", bic.CompleteBicProgram);
            // A null fids string adds no content, so the element is written empty when no canvas
            // has a matching switch function object.
            XElement fids = new XElement("EncodedFids", fidsString);

            serializedProject.Add(bicProgram);
            serializedProject.Add(fids);

            Microsoft.Win32.SaveFileDialog saveFileDialog;
            saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "BIC files for SWS (*.bsws)|*.bsws",
                DefaultExt = "bsws",
            };

            // Cancelling the dialog ends the export silently, with nothing written.
            var result = saveFileDialog.ShowDialog();

            if (result == true)
            {
                try
                {
                    // WriteAllText creates or overwrites the chosen file. Any exception is shown
                    // and logged with full exception information, and is not rethrown.
                    File.WriteAllText(saveFileDialog.FileName, serializedProject.ToString());
                }
                catch (Exception e)
                {
                    ExtendedMessageBox.SafeShow(
                    "An error occured when trying to encode fids upon importing.",
                    "RALSAVIA",
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Error);

                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not encode fids");
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(e) ?? "");
                }
            }
        }

        /// <summary>
        /// Ensures the user has seen the save path: returns at once when it is already confirmed,
        /// and otherwise shows a save dialog seeded with the current file name and folder. It does
        /// not save; SaveProjectChanges and SaveProjectWithOutQuestion save right after it returns
        /// true.
        /// </summary>
        public bool MakeSureUserHasConfirmedProjectFilePath()
        {
            if (this.HasUserConfirmedProjectFilePath)
            {
                return true;
            }

            Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The user is about to confirm the project file path.");

            string defaultfileName = Path.GetFileName(this.Project.ProjectFilePath);
            string defaultpath = Path.GetDirectoryName(this.Project.ProjectFilePath);

            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = defaultfileName,
                InitialDirectory = defaultpath,
                DefaultExt = ".bic",
                Filter = "BIC Project files (.bic)|*.bic"
            };

            bool? result = saveFileDialog.ShowDialog();
            // Cancelling leaves the path, the name and the confirmation flag unchanged and reports
            // false, so the callers abort their save.
            if (result != true)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The user aborted the confirmation of the project file path.");

                return false;
            }

            // Both path and name are taken from the chosen file, so the next Project.SaveProject
            // writes there.
            this.Project.ProjectFilePath = saveFileDialog.FileName;
            this.Project.ProjectName = Path.GetFileName(saveFileDialog.FileName);

            Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("The user choose path: " + this.Project.ProjectFilePath);

            this.HasUserConfirmedProjectFilePath = true;

            return true;
        }

        /// <summary>
        /// Opens the fault-search window modally with the selected item and the full list, and
        /// returns once the user closes it.
        /// </summary>
        public void StartFaultSearchMode(FaultSearchInData faultSearchInData, IEnumerable<FaultSearchInData> faultSearchInDatas)
        {
            var window = new FaultSearchWindow(faultSearchInData, faultSearchInDatas);
            window.ShowDialog();
        }

        /// <summary>
        /// Builds one fault-search input per scheme from its canvas and status-mapping index, in
        /// SchemesAndStatuses order, and preselects the first. With no schemes, the list is empty
        /// and the selection is null.
        /// </summary>
        public void StartFaultSearchMode()
        {
            var faultSearchInDatas = Logic.Project.Instance.SchemesAndStatuses.Select(
                sc => new FaultSearchInData(sc.DesignerCanvas, sc.DesignerCanvas.BicSchemaStatusMappingIndex)).ToList();
            var faultSearchInData = faultSearchInDatas.FirstOrDefault();

            this.StartFaultSearchMode(faultSearchInData, faultSearchInDatas);
        }

        /// <summary>
        /// Output-based variant; it returns the window's TaskExecutionResult after the modal window
        /// has closed.
        /// </summary>
        public TaskExecutionResult StartFaultSearchMode(
            FaultSearchFromOutputInData faultSearchFromOutputInData,
            List<FaultSearchFromOutputInData> faultSearchFromOutputInDatas)
        {
            var faultSearchWindow = new FaultSearchWindow(faultSearchFromOutputInData, faultSearchFromOutputInDatas);
            faultSearchWindow.ShowDialog();

            return faultSearchWindow.TaskExecutionResult;;
        }

        /// <summary>
        /// Saves the current canvas as a logic-diagram file. Nothing happens without a current
        /// canvas, the library folder is created when missing, and the canvas alias is proposed as
        /// the file name. Success or failure of Project.SaveLogicDiagram is reported with localized
        /// texts.
        /// </summary>
        public void SaveLogicDiagram(string toFilePath)
        {
            if (this.Project.CurrentCanvas == null)
                return;

            if (!Directory.Exists(CommonPaths.LogicDiagramLibraryPath))
                Directory.CreateDirectory(CommonPaths.LogicDiagramLibraryPath);

            var fileLocationDialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = ".bicld",
                Filter = "BIC Logic diagram file (.bicld)|*.bicld",
                InitialDirectory = CommonPaths.LogicDiagramLibraryPath,
                FileName = this.Project.CurrentCanvas.SchemaNameAlias
            };

            // toFilePath is used only as the dialog's starting folder, and only when it names an
            // existing directory; otherwise the library folder stays.
            if (Directory.Exists(toFilePath))
                fileLocationDialog.InitialDirectory = toFilePath;

            var result = fileLocationDialog.ShowDialog();
            if (result == true)
            {
                if (this.Project.SaveLogicDiagram(this.Project.CurrentCanvas, fileLocationDialog.FileName))
                {
                    ExtendedMessageBox.SafeShow(
                        Utils.GetText("LogicDiagramSuccessfullySavedText"),
                        Utils.GetText("LogicDiagramSuccessfullySavedHeader"),
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Information);
                }
                else
                {
                    ExtendedMessageBox.SafeShow(
                        Utils.GetText("LogicDiagramNotSuccessfullySavedText"),
                        Utils.GetText("LogicDiagramNotSuccessfullySavedHeader"),
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Saves the project's signal definitions to a .bicsd file, with the same canvas check and
        /// folder creation as SaveLogicDiagram, and proposes a timestamped name.
        /// </summary>
        public void SaveSignalDefinitions()
        {
            if (this.Project.CurrentCanvas == null)
                return;

            if (!Directory.Exists(CommonPaths.SignalDefinitionsLibraryPath))
                Directory.CreateDirectory(CommonPaths.SignalDefinitionsLibraryPath);

            var fileLocationDialog = new Microsoft.Win32.SaveFileDialog
            {
                DefaultExt = ".bicsd",
                Filter = "BIC signal definitions file (.bicsd)|*.bicsd",
                InitialDirectory = CommonPaths.SignalDefinitionsLibraryPath,
            };

            // Builds SignalDefinition_<product type>_<year>_<MM>_<dd>_<HHmm>.bicsd, with month,
            // day, hour and minute padded to two digits; for example, a time of 9:05 becomes 0905.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("SignalDefinition_");
            stringBuilder.Append(this.Project.Product.ProductType.ToString() + "_");
            stringBuilder.Append(DateTime.Now.Year.ToString() + "_");
            stringBuilder.Append(DateTime.Now.Month.ToString("00") + "_");
            // In the custom format 00_ the underscore is a literal, so the day is padded and
            // followed by an underscore in one step; day 7 gives 07_.
            stringBuilder.Append(DateTime.Now.Day.ToString("00_"));
            stringBuilder.Append(DateTime.Now.Hour.ToString("00"));
            stringBuilder.Append(DateTime.Now.Minute.ToString("00"));
            stringBuilder.Append(".bicsd");

            fileLocationDialog.FileName = stringBuilder.ToString();

            var result = fileLocationDialog.ShowDialog();
            if (result == true)
            {
                if (this.Project.SaveSignalDefinitions(fileLocationDialog.FileName))
                {
                    ExtendedMessageBox.SafeShow(
                        Utils.GetText("SignalDefinitionsSuccessfullySavedText"),
                        Utils.GetText("SignalDefinitionsSuccessfullySavedHeader"),
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Information);
                }
                else
                {
                    ExtendedMessageBox.SafeShow(
                        Utils.GetText("SignalDefinitionsNotSuccessfullySavedText"),
                        Utils.GetText("SignalDefinitionsNotSuccessfullySavedHeader"),
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Builds the configuration from data read from the vehicle, using the shared resource
        /// manager and the diagnostic dispatcher, and installs it in the project. Failures are
        /// logged and rethrown so each caller decides how to react; the out value stays null when
        /// the creator throws.
        /// </summary>
        public void CreateOnlineProjectConfiguration(InformationFromProduct informationFromProduct, out ProjectConfiguration onlineConfiguration)
        {
            onlineConfiguration = null;

            try
            {
                ProjectConfigurationCreator projectConfigurationCreator = new ProjectConfigurationCreator();
                onlineConfiguration = projectConfigurationCreator.CreateOnlineConfiguration(informationFromProduct, Ixrano.RALSAVIA.Resource.ResourceFactory.ResourceManager, this.DiagnosticCommunicationDispatcher);

                this.Project.SetProjectConfiguration(onlineConfiguration);
            }
            catch (EcuLanguageVersionNotSupportedException e)
            {
                // The unsupported-language case gets its own log text, and callers catch this type
                // separately to show the not-supported message.
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("RALSAVIA has no support at all for the ECU language version. " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
            catch (Exception e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not load configuration. " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
        }

        /// <summary>
        /// Offline counterpart: builds the configuration from a complete number and a product type,
        /// without the dispatcher, and installs it in the project. Logging and rethrowing work the
        /// same way.
        /// </summary>
        public void CreateOfflineProjectConfiguration(string completeNumber, Ixrano.RALSAVIA.Infrastructure.ProductType productType, out ProjectConfiguration projectConfiguration)
        {
            projectConfiguration = null;

            try
            {
                ProjectConfigurationCreator projectConfigurationCreator = new ProjectConfigurationCreator();
                projectConfiguration = projectConfigurationCreator.CreateOfflineConfiguration(completeNumber, productType, Ixrano.RALSAVIA.Resource.ResourceFactory.ResourceManager);

                this.Project.SetProjectConfiguration(projectConfiguration);
            }
            catch (EcuLanguageVersionNotSupportedException e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("RALSAVIA has no support at all for the ECU language version. " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
            catch (Exception e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not load project configuration. " + Utils.GetCompleteExceptionInfo(e));
                throw;
            }
        }

        /// <summary>
        /// Loads a project file, or a project the caller has already deserialized, in this order:
        /// read the model, build the configuration online or offline, load the model into the
        /// project, then rebuild the bound structures in OnProjectLoaded. Every caught failure is
        /// shown, closes the project and returns false, and finally always clears the wait cursor.
        /// </summary>
        public bool LoadProject(string filePath, ISProject deserializedProject = null)
        {
            try
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Loading the project with file name: " + filePath, "ProjectHandler");

                Mouse.OverrideCursor = Cursors.Wait;

                // Projects loaded here come from a file or from the caller's model, never directly
                // from the vehicle, even when started online.
                this.Project.IsLoadedFromVehicle = false;

                string programIdentifier = null;

                // A .zbic is read from disk only when no model was passed. Without RDMode, the
                // exception below is caught and reported like any other load error.
                if (filePath.EndsWith(".zbic") && deserializedProject == null)
                {
                    if (!ConfigurationManager.Configuration.RDMode)
                    {
                        throw new Exception("Tried to open .zbic without permission.");
                    }

                    XElement project = null;
                    try
                    {
                        // Fills the project XML and the program identifier through the ref
                        // arguments.
                        ZbicFileHandler.OpenZbic(filePath, out project, out programIdentifier);
                    }
                    catch (FileHandlerException fileHandlerEx)
                    {
                        // File handler errors are rethrown with the inner exception's message when
                        // there is one, so the dialog shows the underlying cause.
                        throw new Exception("Failed to open .zbic. Message: " + (fileHandlerEx.InnerException?.Message ?? fileHandlerEx.Message), fileHandlerEx.InnerException);
                    }
                    catch (ProgramIdentifierMismatchException)
                    {
                        // no biggie, we can just read the project like normal
                    }

                    var serializationManager = SerializationFactory.CreateProjectParser();
                    // Turns the XML from the .zbic into the same model type that ReadProjectFile
                    // returns for a .bic file.
                    deserializedProject = serializationManager.DeserializeProject(project);
                }
                else if (deserializedProject == null)
                {
                    deserializedProject = this.Project.ReadProjectFile(filePath);
                }

                ProjectConfiguration projectConfiguration;
                // Online, the configuration comes from the vehicle rather than from the project's
                // own complete number and product type. If the vehicle cannot be read, the method
                // returns false without closing the project.
                if (this.RalsaviaManager.IsStartedOnline)
                {
                    if (!this.ReadInformationFromProduct(out InformationFromProduct informationFromProduct))
                        return false;

                    this.CreateOnlineProjectConfiguration(informationFromProduct, out projectConfiguration);
                }
                else
                {
                    // Offline, the complete number and product type stored in the project file
                    // choose the configuration.
                    this.CreateOfflineProjectConfiguration(deserializedProject.CompleteNumber, deserializedProject.ProductType, out projectConfiguration);
                }

                // The configuration has already been installed by SetProjectConfiguration inside
                // the call above, before the project content is loaded.
                this.Project.LoadProject(deserializedProject, filePath);

                // Partial support only informs the user; the load still succeeds.
                if (projectConfiguration.EcuLanguageVersionSupport == EcuLanguageVersionSupport.UnsupportedFeatures)
                {
                    CommonInformationDialogs.ShowUnsupportedFeaturesInBciMessage();
                }
            }
            catch (EcuLanguageVersionNotSupportedException)
            {
                CommonInformationDialogs.ShowBciNotSupportedMessage();
                this.CloseProject();
                return false;
            }
            catch (Exception e)
            {
                CommonInformationDialogs.ShowAnErrorOccurredWhileCreatingTheProjectMessage(e);
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Error loading project: " + Utils.GetCompleteExceptionInfo(e));
                this.CloseProject();
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Reached only after a successful load; the freshly loaded project starts without
            // unsaved changes.
            this.Project.HasUnsavedChanges = false;

            if (this.Project.CurrentCanvas != null)
            {
                // Passes the current canvas's scheme name to Utils.ChangeScheme; skipped when the
                // project has no current canvas.
                Utils.ChangeScheme(this.Project.CurrentCanvas.SchemaName);
            }

            this.OnProjectLoaded();

            return true;
        }

        /// <summary>
        /// Shows the expansion-unit dialog. Only when online and the dialog performed
        /// reconfigurations, it reloads the open project so its configuration is read again from
        /// the vehicle; offline or without reconfiguration, nothing else happens.
        /// </summary>
        public void AddExpansionUnit()
        {
            ExpansionUnitDialog expansionUnitDialog = new ExpansionUnitDialog { Owner = System.Windows.Application.Current.MainWindow };
            expansionUnitDialog.ShowDialog();

            if (this.RalsaviaManager.IsStartedOnline && expansionUnitDialog.HasReconfigurationsBeenPerformed)
            {
                try
                {
                    System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;

                    // The path is captured before CloseProject clears the project, so the reload
                    // keeps the same file path.
                    string projectFilePath = this.Project.ProjectFilePath;

                    // Read project from Project object
                    XElement serializeProject = this.Project.SerializeProject();
                    // The XML round trip yields a model that LoadProject accepts in place of a
                    // file, so the reload starts from the project as it is in memory rather than
                    // from disk.
                    ISProject deserializedProject = this.Project.DeserializeProject(serializeProject);

                    // CloseProject resets the confirmation flag, so its value is saved here and
                    // restored after the reload.
                    bool hasUserConfirmedProjectFilePathCopy = this.HasUserConfirmedProjectFilePath;
                    this.CloseProject();

                    this.LoadProject(projectFilePath, deserializedProject);

                    this.HasUserConfirmedProjectFilePath = hasUserConfirmedProjectFilePathCopy;
                    // The reloaded content has not been written to disk yet, so it is marked as
                    // changed.
                    this.Project.HasUnsavedChanges = true;
                }
                catch (Exception e)
                {
                    // The cursor is cleared here and again in finally; the failure is logged as a
                    // warning and shown with localized texts.
                    System.Windows.Input.Mouse.OverrideCursor = null;

                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Could not reload project after reconfiguration has been performed. " + e.Message);

                    ExtendedMessageBox.SafeShow(
                        Utils.GetText("CouldNotReloadProjectText"),
                        Utils.GetText("CouldNotReloadProjectLabel"),
                        ExtendedMessageBoxButton.OK,
                        ExtendedMessageBoxImage.Warning);
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Resets all project state in a fixed order: open function-object and user-function
        /// windows, the bound collections, the project itself, the flags, and the master hardware
        /// and signal trees. Only then is ProjectClosed raised. Calling it with no project open
        /// just clears the empty state again.
        /// </summary>
        public void CloseProject()
        {
            this.RalsaviaManager.FunctionObjectWindowHandler.Clear();
            this.RalsaviaManager.UserFunctionWindowHandler.Clear();

            this.ExpansionUnitExecutions.Clear();
            this.AvailableOperators.Clear();

            // HasUnsavedChanges and ProjectExists are set after Clear, so both end up false
            // whatever Clear leaves.
            this.Project.Clear();
            this.Project.HasUnsavedChanges = false;
            this.Project.ProjectExists = false;
            this.MasterHardwareTree = null;
            this.SignalTree = null;
            this.AreSignalAliasesHidden = false;
            this.HasUserConfirmedProjectFilePath = false;
            this.OnProjectClosed();
        }

        /// <summary>
        /// Reads the vehicle's information only when started online and the server check passes.
        /// Every failure returns false with a null out value.
        /// </summary>
        public bool ReadInformationFromProduct(out InformationFromProduct informationFromProduct)
        {
            informationFromProduct = null;

            if (!this.RalsaviaManager.IsStartedOnline)
            {
                CommonInformationDialogs.ShowConnectToVehicleFirstMessage();
                return false;
            }

            if (!RalsaviaManager.Instance.CheckIfServerIsConsistent())
            {
                return false;
            }

            ExternalInformationReader.ExternalInformationReader externalInformationReader = new ExternalInformationReader.ExternalInformationReader(this.DiagnosticCommunicationDispatcher, Ixrano.Taldanex.ApplicationFramework.AccessInternet.Factory.GetCheckInternet());
            if (!externalInformationReader.ReadInformationFromProduct(out informationFromProduct))
            {
                // The error dialog is run through the application dispatcher so it appears on the
                // UI thread even when this method is called from a worker thread; Invoke waits
                // until the dialog has been handled.
                System.Windows.Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(CommonInformationDialogs.ShowCouldNotReadFromEcuMessage));
                return false;
            }

            return true;
        }

        /// <summary>
        /// cheks from file in local directory and create/read project file from vehicle.
        /// </summary>
        public bool LoadFromVehicle()
        {
            // Filled inside the worker task; it stays null if the task ends before ReadBicProgram
            // succeeds, and CreateExternalFids then does nothing.
            List<FidsItem> allBicFidsItems = null;

            // Clears the write handler's fids state from any previous vehicle load before anything
            // can fail; only a fully successful load sets ReplaceFids again, in
            // CreateExternalFids.
            this.WriteBicProgramHandler.ReplaceFids = false;
            this.WriteBicProgramHandler.ExternalBicFidsItems = new List<FidsItem>();

            // The open project is closed right after the unsaved-changes question, before the
            // connection checks, so every later return of false leaves no project open.
            if (!this.SaveProjectChanges())
            {
                return false;
            }

            this.CloseProject();

            try
            {
                if (!this.RalsaviaManager.IsStartedOnline)
                {
                    CommonInformationDialogs.ShowConnectToVehicleFirstMessage();
                    return false;
                }

                if (!RalsaviaManager.Instance.CheckIfServerIsConsistent())
                {
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Server is not consistent.");
                    return false;
                }

                // The progress window is created on the UI thread. The worker task below reaches
                // it only through Dispatcher.BeginInvoke, because a WPF window may only be touched
                // from the thread that owns it.
                ProgressBar progressBar = new ProgressBar(Utils.GetText("ReadBciText"));

                var externalInformationReader = new ExternalInformationReader.ExternalInformationReader(this.DiagnosticCommunicationDispatcher, Ixrano.Taldanex.ApplicationFramework.AccessInternet.Factory.GetCheckInternet());
                InformationFromProduct informationFromProduct = null;
                byte[] bicProjectFileBuffer = null;
                Obvavia.IBicProgram bicProgram = null;

                // Start a new task to read data from product via diagnostic communicaiton, diagnostic communication may not be started from the UI thread
                var readFromDiagTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The progress advances through 25, 50, 75 and 100 as each read completes.
                    // Each failure shows an error image and the OK button and returns false.
                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => progressBar.SetProgressLabel(Utils.GetText("ReadingAvailiableIosText"), 25)));
                    if (!externalInformationReader.ReadInformationFromProduct(out informationFromProduct))
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgressLabel(Utils.GetText("CouldNotReadFromEcuText"));
                            progressBar.SetProgressImage(ProgressImageEnum.Error);
                            progressBar.OkButtonVisibility = Visibility.Visible;
                        }));
                        return false;
                    }

                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => progressBar.SetProgressLabel(Utils.GetText("ReadingConfigurationText"), 50)));
                    // Reads the program and, with it, the fids list that CreateExternalFids uses
                    // later.
                    if (!externalInformationReader.ReadBicProgram(out bicProgram, out allBicFidsItems))
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgressLabel(Utils.GetText("CouldNotReadBicProgramFromEcu"));
                            progressBar.SetProgressImage(ProgressImageEnum.Error);
                            progressBar.OkButtonVisibility = Visibility.Visible;
                        }));
                        return false;
                    }

                    progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => progressBar.SetProgressLabel(Utils.GetText("CheckingWithIxranoForProjectFileText"), 75)));
                    bool success;
                    // The project file is first requested through the external reader's download;
                    // only a result other than Ok falls back to a copy on local disk.
                    if (externalInformationReader.ReadProjectFileFromIxrano(bicProgram, out bicProjectFileBuffer) == DownloadBicProjectResult.Success)
                    {
                        success = true;
                    }
                    else
                    {
                        try
                        {
                            // The fallback file is named after the program identifier and sits in
                            // a per-product folder under the common application data directory,
                            // keyed by the product identifier read here. ReadBicProjectFromDisc
                            // handles its own read errors, so this catch mainly covers reading the
                            // identifier and building the path; a null identifier makes
                            // Path.Combine throw.
                            this.DiagnosticCommunicationDispatcher.GetProductIdentifier(out string bicIdentifier);
                            var basePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                            var fileFullName = Path.Combine(
                                Path.Combine(
                                    basePath,
                                    "Ixrano",
                                    "TALDANEX3",
                                    bicIdentifier,
                                    "Ralsavia"),
                                 bicProgram.ProgramIdentifier.ToString());

                            success = this.ReadBicProjectFromDisc(fileFullName, bicProgram, out bicProjectFileBuffer);
                        }
                        catch (Exception)
                        {
                            progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                progressBar.SetProgress(100);
                                progressBar.SetProgressLabel(Utils.GetText("ConnectToVehicleFirstText"));
                                progressBar.SetProgressImage(ProgressImageEnum.Error);
                                progressBar.OkButtonVisibility = Visibility.Visible;
                            }));
                            return false;
                        }
                    }

                    if (success)
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgress(100);
                            progressBar.IsCloseable = true;
                            progressBar.Close();
                        }));
                    }
                    else
                    {
                        progressBar.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            progressBar.SetProgress(100);
                            progressBar.SetProgressLabel(Utils.GetText("NoProjectFileFound"));
                            progressBar.SetProgressImage(ProgressImageEnum.Information);
                            progressBar.OkButtonVisibility = Visibility.Visible;
                        }));
                    }

                    return true;
                });

                // ShowDialog keeps the UI thread pumping messages, so the task's BeginInvoke calls
                // run. It returns when the window closes, which the task does itself on success;
                // the other branches leave the window open with the OK button shown.
                progressBar.ShowDialog();

                // Wait for task result
                if (!readFromDiagTask.Result)
                {
                    return false;
                }

                // Bundles the possibly null project file buffer with the program and the product
                // information. The task's captured variables are read only after Result has
                // returned, when the task has finished writing them.
                InformationReadFromProductAndIxrano newInformationFromProduct = new InformationReadFromProductAndIxrano(bicProjectFileBuffer, bicProgram, informationFromProduct);

                // The cursor changes only now, after the modal progress window has closed.
                Mouse.OverrideCursor = Cursors.Wait;

                this.CreateOnlineProjectConfiguration(newInformationFromProduct, out ProjectConfiguration projectConfiguration);

                // The as cast gives null when the product base is not an OnlineProduct; that case
                // is logged, closes the project and returns false.
                OnlineProduct onlineProduct = projectConfiguration.ProductBase as OnlineProduct;
                if (onlineProduct == null)
                {
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to create an OnlineProduct ");
                    this.CloseProject();
                    return false;
                }

                bool isChassiSpecificProjectLoaded = false;

                // A non-empty project file, from the download or from the disk copy, is tried
                // first as a chassi specific project under a new timestamped default path.
                if (newInformationFromProduct.BicFileBuffer != null && newInformationFromProduct.BicFileBuffer.Length != 0)
                {
                    string projectFilePath = this.GetDefaultProjectFilePath(onlineProduct.ProductIdentifier);
                    isChassiSpecificProjectLoaded = this.LoadChassiSpecificProject(newInformationFromProduct, projectFilePath);

                    if (!isChassiSpecificProjectLoaded)
                    {
                        // Previous loaded project are laoded and we create a new project configuration
                        this.CloseProject();
                        this.CreateOnlineProjectConfiguration(newInformationFromProduct, out projectConfiguration);
                    }
                }

                if (!isChassiSpecificProjectLoaded)
                {
                    this.Project.LanguageManager.DecompileBicProgram(newInformationFromProduct.BicProgram);
                    this.Project.UniqueIdentifierForCompiledProject = newInformationFromProduct.BicProgram.ProgramIdentifier.ToString();

                    string projectFilePath = this.GetDefaultProjectFilePath(onlineProduct.ProductIdentifier);
                    this.Project.ProjectFilePath = projectFilePath;
                    this.Project.ProjectName = Path.GetFileName(projectFilePath);

                    this.Project.LoadProjectFromLanguageManager();
                }

                // The partial-support notice is suppressed in fault-search,
                // upload-and-save-as-file and write-to-ECU modes; elsewhere it only informs the
                // user.
                if (projectConfiguration.EcuLanguageVersionSupport == EcuLanguageVersionSupport.UnsupportedFeatures &&
                    !ModeHandler.Instance.IsInFaultSearchMode() &&
                    !ModeHandler.Instance.IsInUploadBicProgramAndSaveAsFileMode() &&
                    !ModeHandler.Instance.IsInWriteProgramToEcuMode())
                {
                    CommonInformationDialogs.ShowUnsupportedFeaturesInBciMessage();
                }

                // The project now matches the vehicle and has nothing to save.
                this.Project.IsInSyncWithVehicle = IsInSyncWithVehicle.Yes;
                this.Project.HasUnsavedChanges = false;
            }
            catch (EcuLanguageVersionNotSupportedException e)
            {
                CommonInformationDialogs.ShowBciNotSupportedMessage();
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent($"Ecu language version is not supported '{Utils.GetCompleteExceptionInfo(e)}'");
                this.CloseProject();
                return false;
            }
            catch (Obvavia.Errors.Exceptions.PossibleUnsupportedFeatureDecompilationException e)
            {
                CommonInformationDialogs.ShowBciNotSupportedMessage();
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Error loading project from vehicle: " + Utils.GetCompleteExceptionInfo(e));
                this.CloseProject();
                return false;
            }
            catch (Obvavia.Errors.Exceptions.NoDecompilerSupportException e)
            {
                CommonInformationDialogs.ShowBciNotSupportedMessage();
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Error loading project from vehicle: " + Utils.GetCompleteExceptionInfo(e));
                this.CloseProject();
                return false;
            }
            catch (Exception e)
            {
                CommonInformationDialogs.ShowAnErrorOccurredWhileCreatingTheProjectMessage(e);
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Error loading project from vehicle: " + Utils.GetCompleteExceptionInfo(e));
                this.CloseProject();
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Only a successful load gets here. The bound structures are rebuilt first, then the
            // vehicle's fids are compared with the loaded canvases.
            this.OnProjectLoaded();
            this.CreateExternalFids(allBicFidsItems);

            return true;
        }

        /// <summary>
        /// Reads and checks a locally stored project file. A missing, unreadable or empty file is
        /// logged at info level and gives false with a null buffer. A file that parses is validated
        /// against the vehicle's program, and a failed validation nulls the buffer so the caller
        /// treats it as absent.
        /// </summary>
        private bool ReadBicProjectFromDisc(string fileFullName, Obvavia.IBicProgram bicProgram, out byte[] bicProjectBuffer)
        {
            bicProjectBuffer = null;
            ISProject newDeserializedProject = null;

            try
            {
                bicProjectBuffer = System.IO.File.ReadAllBytes(fileFullName);

                if (bicProjectBuffer.Length != 0)
                {
                    // This parse serves only the validation; LoadChassiSpecificProject parses and
                    // validates the returned buffer again before loading it.
                    newDeserializedProject = this.Project.ReadProject(bicProjectBuffer);
                }
                else
                {
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                        $"Failed to read project file '{fileFullName}', the file is probably not a bic project file");

                    return false;
                }
            }
            catch (Exception e)
            {
                // if fails it means that there not exists any project file, that is okay
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                    $"Failed to read project file '{fileFullName}', exception '{e.Message}'");

                return false;
            }

            var validator = new ChassiSpecificProjectValidator();
            bool isValid = validator.ValidateChassiSpecificProject(newDeserializedProject, bicProgram);

            if (!isValid)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                    "Validation of chassi specific project failed.");

                // clear bic project file buffer
                bicProjectBuffer = null;
            }

            return isValid;
        }

        private bool LoadChassiSpecificProject(InformationReadFromProductAndIxrano informationReadFromProductAndIxrano, string defaultFilePath)
        {
            try
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Chassi specific project found. Validating it.");

                var newDeserializedProject = this.Project.ReadProject(informationReadFromProductAndIxrano.BicFileBuffer);

                var projectValidator = new ChassiSpecificProjectValidator();
                bool isValid = projectValidator.ValidateChassiSpecificProject(newDeserializedProject, informationReadFromProductAndIxrano.BicProgram);

                if (isValid)
                {
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent(
                        "Validation of chassi specific project succedded. " +
                        "Loading the chassi specific project.");

                    this.Project.LoadProject(newDeserializedProject, defaultFilePath);
                }
                else
                {
                    Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(
                        "Validation of chassi specific project failed.");
                }

                return isValid;
            }
            catch (Exception e)
            {
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Unable to load chassi specific project. " + Utils.GetCompleteExceptionInfo(e));
            }

            return false;
        }

        /// <summary>
        /// Builds ProjectFilesPath\Config_&lt;product
        /// identifier&gt;_&lt;year&gt;_&lt;MM&gt;_&lt;dd&gt;_&lt;HHmm&gt;.bic from the current
        /// local time. Two calls within the same minute give the same path; at 9:05, for example,
        /// both end in 0905.bic.
        /// </summary>
        private string GetDefaultProjectFilePath(string productIdentifier)
        {
            var fileNameBuilder = new StringBuilder();

            fileNameBuilder.Append(CommonPaths.ProjectFilesPath + "\\");
            fileNameBuilder.Append("Config_");
            fileNameBuilder.Append(productIdentifier + "_");

            fileNameBuilder.Append(DateTime.Now.Year.ToString() + "_");
            fileNameBuilder.Append(DateTime.Now.Month.ToString("00") + "_");
            fileNameBuilder.Append(DateTime.Now.Day.ToString("00_"));
            fileNameBuilder.Append(DateTime.Now.Hour.ToString("00"));
            fileNameBuilder.Append(DateTime.Now.Minute.ToString("00") + ".bic");

            return fileNameBuilder.ToString();
        }

        // returns true if application can continue
        public bool SaveProjectChanges()
        {
            // Asks only when there are unsaved changes and the project has a name; otherwise the
            // caller may go on at once. On Yes it confirms the path if needed and saves, and any
            // failure there returns false.
            if (this.Project.HasUnsavedChanges && this.Project.ProjectName != null)
            {
                var messageBoxResult = ExtendedMessageBox.SafeShow(
                    Utils.GetText("SaveProjectChangesMessage"),
                    Utils.GetText("SaveProjectChangesHeader"),
                    ExtendedMessageBoxButton.YesNoCancel,
                    ExtendedMessageBoxImage.Question);

                if (messageBoxResult == ExtendedMessageBoxResult.Cancel || messageBoxResult == ExtendedMessageBoxResult.No) // Cancel and no
                {
                    return false;
                }

                if (messageBoxResult == ExtendedMessageBoxResult.Yes) // Yes
                {
                    // An empty project is not written, but the caller may still go on.
                    if (this.Project.IsEmpty)
                    {
                        return true;
                    }

                    if (!this.MakeSureUserHasConfirmedProjectFilePath())
                    {
                        return false;
                    }

                    // Saves to the path confirmed above; a failed save is reported and stops the
                    // caller.
                    if (!this.Project.SaveProject())
                    {
                        CommonInformationDialogs.ActOnErrorSavingProjectMessage();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Saves without the unsaved-changes question. The path is confirmed first, a .zbic project
        /// is routed to SaveProjectAs (which turns it into .bic), and any other project is written
        /// to its current path.
        /// </summary>
        public bool SaveProjectWithOutQuestion()
        {
            if (!MakeSureUserHasConfirmedProjectFilePath())
            {
                return false;
            }

            if (this.Project.ProjectName.EndsWith(".zbic"))
                return this.SaveProjectAs();

            if (!this.Project.SaveProject())
            {
                CommonInformationDialogs.ActOnErrorSavingProjectMessage();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates a new project and exits the old project if no changes were done.
        /// </summary>
        public bool CreateNewProject()
        {
            // Creates a project in this order: save prompt, close, configuration from the vehicle
            // or from the vehicle-selection dialog, the project itself, then a first scheme and
            // OnProjectLoaded. Exceptions are shown, close the project and return false, and
            // finally always clears the cursor.
            try
            {
                if (!this.SaveProjectChanges())
                {
                    return false;
                }

                this.CloseProject();

                ProjectConfiguration projectConfiguration;
                if (this.RalsaviaManager.IsStartedOnline)
                {
                    // Online, the configuration follows the connected vehicle; a failed read
                    // returns false after the old project has already been closed.
                    if (!this.ReadInformationFromProduct(out InformationFromProduct informationFromProduct))
                        return false;

                    this.CreateOnlineProjectConfiguration(informationFromProduct, out projectConfiguration);
                }
                else
                {
                    // Offline, the user picks a vehicle; cancelling returns false with no project
                    // open.
                    if (!ShowSelectVehicleDialog(out string completeNumber, out Infrastructure.ProductType productType))
                        return false;

                    this.CreateOfflineProjectConfiguration(completeNumber, productType, out projectConfiguration);
                }

                // Partial support is only announced, and creation continues.
                if (projectConfiguration.EcuLanguageVersionSupport == EcuLanguageVersionSupport.UnsupportedFeatures)
                {
                    CommonInformationDialogs.ShowUnsupportedFeaturesInBciMessage();
                }

                // If the project model does not create a project, CloseProject clears the
                // configuration just installed.
                if (!this.Project.CreateNewProject())
                {
                    this.CloseProject();
                    return false;
                }

                System.Windows.Input.Mouse.OverrideCursor = Cursors.Wait;
                // A new project counts as having a confirmed path, so later saves do not ask for
                // one.
                this.HasUserConfirmedProjectFilePath = true;

                this.CreateNewScheme();
                this.OnProjectLoaded();
            }
            catch (EcuLanguageVersionNotSupportedException)
            {
                CommonInformationDialogs.ShowBciNotSupportedMessage();
                this.CloseProject();
                return false;
            }
            catch (Exception e)
            {
                CommonInformationDialogs.ShowAnErrorOccurredWhileCreatingTheProjectMessage(e);
                Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Error creating project: " + Utils.GetCompleteExceptionInfo(e));
                this.CloseProject();
                return false;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            return true;
        }

        /// <summary>
        /// Shows the vehicle-selection dialog over the main window, filled with the vehicle
        /// generations from Manager.Instance. When the dialog is not confirmed, the outs stay at an
        /// empty complete number and ProductType.None, and false is returned.
        /// </summary>
        private bool ShowSelectVehicleDialog(out string completeNumber, out Infrastructure.ProductType productType)
        {
            completeNumber = string.Empty;
            productType = Infrastructure.ProductType.None;

            var selectVehicleView = new SelectVehicleView { Owner = System.Windows.Application.Current.MainWindow };
            var selectVehicleViewModel = new SelectVehicleViewModel(Manager.Instance.GetVehicleGenerations());
            selectVehicleView.DataContext = selectVehicleViewModel;
            selectVehicleView.ShowDialog();

            if (selectVehicleView.DialogResult == true)
            {
                completeNumber = selectVehicleViewModel.GetIntroducedCompleteNumber();
                productType = selectVehicleViewModel.GetProductType();
            }

            return selectVehicleView.DialogResult == true;
        }

        /// <summary>
        /// Adds an empty scheme named after the current time, makes it the current canvas and
        /// returns it. Without a project name it only tells the user to create a project and
        /// returns null.
        /// </summary>
        public DesignerCanvas CreateNewScheme()
        {
            if (this.Project.ProjectName == null)
            {
                ExtendedMessageBox.SafeShow(
                    Utils.GetText("CreateProjectText"),
                    Utils.GetText("ProjectHeader"),
                    ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);

                return null;
            }

            // The name uses the invariant culture down to milliseconds, so its form does not
            // depend on the locale. If a scheme with that name already exists, for example after
            // two calls in the same millisecond, nothing is added and null is returned.
            string schemeName = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            if (!this.Project.ContainsSchema(schemeName))
            {
                // The alias starts equal to the name, and AllowDrop makes the new canvas a WPF
                // drop target.
                var newCanvas = new DesignerCanvas
                {
                    AllowDrop = true,
                    SchemaNameAlias = schemeName,
                    SchemaName = schemeName
                };

                this.Project.AddSchema(schemeName, newCanvas);

                this.Project.CurrentCanvas = newCanvas;

                return newCanvas;
            }

            return null;
        }

        /// <summary>
        /// Opens the given file after the unsaved-changes question and returns LoadProject's
        /// result; LoadProject reports its own failures.
        /// </summary>
        public bool OpenProject(string filePath)
        {
            if (!this.SaveProjectChanges())
            {
                return false;
            }

            this.CloseProject();
            bool projectSuccessfullyLoaded = this.LoadProject(filePath);

            this.HasUserConfirmedProjectFilePath = true;

            return projectSuccessfullyLoaded;
        }

        /// <summary>
        /// Lets the user pick a project file, starting in the saved latest folder or in the default
        /// project folder, which is created if missing.
        /// </summary>
        public void OpenProject()
        {
            if (!this.SaveProjectChanges())
            {
                return;
            }

            string initialDirectory = Properties.Settings.Default.LatestDirectoryPath;
            if (string.IsNullOrEmpty(Properties.Settings.Default.LatestDirectoryPath) || !Directory.Exists(Properties.Settings.Default.LatestDirectoryPath))
            {
                initialDirectory = Ixrano.RALSAVIA.Infrastructure.CommonPaths.ProjectFilesPath;
            }

            if (!Directory.Exists(initialDirectory))
            {
                Directory.CreateDirectory(initialDirectory);
            }

            // In RDMode the filter also offers .zbic files, which LoadProject accepts only in that
            // mode.
            bool rd = ConfigurationManager.Configuration.RDMode;
            var openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".bic",
                Filter = rd ? "RALSAVIA Project files (.bic)|*.bic;*.zbic|BIC Project files (.bic)|*.bic|ZBIC Project files (.zbic)|*.zbic" : "BIC Project files (.bic)|*.bic",
                InitialDirectory = initialDirectory,
                RestoreDirectory = false
            };

            Ixrano.Taldanex.LogFramework.LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Directory: " + initialDirectory);

            // Only a confirmed dialog closes the current project and loads the new one; after a
            // cancel the current project stays open. The chosen folder becomes the latest project
            // folder, which persists it.
            if (openFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow) == true)
            {
                this.CloseProject();

                this.LoadProject(openFileDialog.FileName);

                this.HasUserConfirmedProjectFilePath = true;
                LatestProjectDirectoryPath = Path.GetDirectoryName(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// Imports a file for SWS: a .bic file is opened as a project, and anything else is read as
        /// JSON whose bicProgram string is imported as a new project. Text that is not valid JSON,
        /// such as the XML .bsws written by GenerateAndCopyBicStringAndFids, falls back to being
        /// opened as a project.
        /// </summary>
        public void ImportBICForSWS()
        {
            var filePath = this.GetFilePath();
            if (string.IsNullOrEmpty(filePath)) return;

            string jsonFile;
            try
            {
                // A read failure of type IOException is shown and ends the import.
                jsonFile = File.ReadAllText(filePath);
            }
            catch (IOException e)
            {
                this.ShowError("Error reading file: " + e.Message);
                return;
            }

            // The extension test is case-sensitive, so a name ending in .BIC goes the JSON way and
            // reaches OpenProject through the JsonException fallback.
            if (filePath.EndsWith(".bic"))
            {
                this.OpenProject(filePath);
            }
            else
            {
                try
                {
                    var deserializedJson = Newtonsoft.Json.JsonConvert.DeserializeObject<SwsContract>(jsonFile);
                    this.ProcessBicProgramImport(deserializedJson.bicProgram);
                }
                catch (Newtonsoft.Json.JsonException)
                {
                    this.OpenProject(filePath);
                }
            }

        }

        /// <summary>
        /// Copies the master hardware and signal trees of the configuration's product into the
        /// bound properties, raising PropertyChanged for each.
        /// </summary>
        private void CreateSignalStructures(ProjectConfiguration projectConfiguration)
        {
            this.MasterHardwareTree = projectConfiguration.ProductBase.MasterHardwareTree;
            this.SignalTree = projectConfiguration.ProductBase.SignalTree;
        }

        private void CreateSwitchFunctionObjects(ProjectConfiguration projectConfiguration)
        {
            this.SwitchTree = projectConfiguration.ProductBase.SwitchTree;
        }

        /// <summary>
        /// These two trees come from the project's signal configuration manager, not from the
        /// product.
        /// </summary>
        private void CreateSignalConfigurationStructures()
        {
            this.ExternalCanTree = this.Project.SignalConfigurationManager.ExternalCanTree;
            this.ConnectedVehicleTree = this.Project.SignalConfigurationManager.ConnectedVehicleTree;
        }

        /// <summary>
        /// Clears before refilling, so repeated loads never duplicate operators.
        /// </summary>
        private void CreateAvailableOperators(ProjectConfiguration projectConfiguration)
        {
            this.AvailableOperators.Clear();

            foreach (ToolBoxItem toolBoxItem in projectConfiguration.ItemManager.OperatorManager.GetAvailableOperators())
            {
                this.AvailableOperators.Add(toolBoxItem);
            }
        }

        /// <summary>
        /// Adds one view model for each execution of every expansion unit, in configuration order.
        /// It never clears the collection and relies on CloseProject having run.
        /// </summary>
        private void CreateExpansionUnits(ProjectConfiguration projectConfiguration)
        {
            foreach (ExpansionUnit expansionUnit in projectConfiguration.ProductBase.ExpansionUnits)
            {
                foreach (ExpansionUnitExecution expansionUnitExecution in expansionUnit.ExpansionUnitExecutions)
                {
                    this.ExpansionUnitExecutions.Add(new ExpansionUnitExecutionViewModel(expansionUnitExecution));
                }
            }
        }

        /// <summary>
        /// Rebuilds everything the UI binds to from Project.ProjectConfiguration, which must
        /// already be installed. The vehicle's Eol and demo flags are read only when started
        /// online, and ProjectLoaded is raised last.
        /// </summary>
        private void OnProjectLoaded()
        {
            this.CreateSignalStructures(Project.ProjectConfiguration);
            this.CreateAvailableOperators(Project.ProjectConfiguration);
            this.CreateExpansionUnits(Project.ProjectConfiguration);
            this.CreateSwitchFunctionObjects(Project.ProjectConfiguration);
            this.CreateSignalConfigurationStructures();

            if (this.RalsaviaManager.IsStartedOnline)
            {
                this.IsEolProgrammed = this.RalsaviaManager.ReadIsEolProgrammed();
                this.IsDemoModeVehicle = this.RalsaviaManager.ReadIsDemoVehicle();
            }

            this.ProjectLoaded?.Invoke();
        }

        /// <summary>
        /// Turns the fids read from the vehicle into the write handler's external list: entries
        /// that match a switch function object on a canvas are dropped and the rest are kept. A
        /// null list, as when LoadFromVehicle never read one, leaves ReplaceFids false.
        /// </summary>
        private void CreateExternalFids(List<FidsItem> allBicFids)
        {
            if (allBicFids == null)
            {
                return;
            }

            this.WriteBicProgramHandler.ReplaceFids = true;

            var totalFids = new List<FidsItem>();

            var allFunctionObjectFids = new List<FidsItem>();
            // Gathers fids from the switch function objects of the filtered UI type on every
            // canvas; items whose tool-box item is not the expected type are skipped.
            foreach (SchemeAndStatus schemeAndStatus in this.Project.SchemesAndStatuses)
            {
                foreach (UISwitchFunctionObjectIxranoDefined uiFunctionObject in schemeAndStatus.DesignerCanvas.GetAllUIItems().OfType<UISwitchFunctionObjectIxranoDefined>())
                {
                    var tbi = uiFunctionObject?.ToolBoxItem as ToolBoxItemIxranoDefinedSwitchFunctionObject;
                    if (tbi != null)
                    {
                        var fid = new FidsItem
                        {
                            Fid = tbi.FunctionInterface.Fid,
                            ImageRef = tbi.FunctionInterface.ImageId,
                            LowerFid = tbi.FunctionInterface.LowerFid,
                            FunctionInterfaceId = tbi.FunctionInterface.FunctionInterfaceId
                        };
                        allFunctionObjectFids.Add(fid);
                    }
                }
            }

            foreach (FidsItem fid in allBicFids)
            {
                // Because && binds tighter than ||, a vehicle entry matches when Fid,
                // FunctionInterfaceId and ImageRef are equal and both LowerFid values are null, or
                // when the canvas entry has a LowerFid equal to the vehicle's. For example, a
                // canvas LowerFid A matches a vehicle LowerFid A whatever the other fields hold.
                if (!allFunctionObjectFids.Any(f => ((f.Fid.Equals(fid.Fid) && f.FunctionInterfaceId.Equals(fid.FunctionInterfaceId)
                    && f.ImageRef.Equals(fid.ImageRef) && f.LowerFid == null && fid.LowerFid == null || f.LowerFid != null && f.LowerFid.Equals(fid.LowerFid)))))
                {
                    totalFids.Add(fid);
                }
            }

            // Replaces the handler's list; an empty result still leaves ReplaceFids true.
            this.WriteBicProgramHandler.ExternalBicFidsItems = totalFids;

        }

        /// <summary>
        /// Collects the same canvas fids as CreateExternalFids, duplicates included, and returns
        /// them encoded, or null when there are none.
        /// </summary>
        private string CreateBicFidsFromCanvas()
        { 
            var Fids = new List<FidsItem>();

            var allFunctionObjectFids = new List<FidsItem>();
            foreach (SchemeAndStatus schemeAndStatus in this.Project.SchemesAndStatuses)
            {
                foreach (UISwitchFunctionObjectIxranoDefined uiFunctionObject in schemeAndStatus.DesignerCanvas.GetAllUIItems().OfType<UISwitchFunctionObjectIxranoDefined>())
                {
                    var tbi = uiFunctionObject?.ToolBoxItem as ToolBoxItemIxranoDefinedSwitchFunctionObject;
                    if (tbi != null)
                    {
                        var fid = new FidsItem
                        {
                            Fid = tbi.FunctionInterface.Fid,
                            ImageRef = tbi.FunctionInterface.ImageId,
                            LowerFid = tbi.FunctionInterface.LowerFid,
                            FunctionInterfaceId = tbi.FunctionInterface.FunctionInterfaceId
                        };
                        Fids.Add(fid);
                    }
                }
            }

            if (Fids.Count > 0)
            {
                return this.EncodeBicFids(Fids);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps each item to a fiType. lowerfidSpecified is true and lowerfid is set only for a
        /// non-empty LowerFid, so null and empty are treated alike. An encoder from EncoderFactory
        /// encodes the array, and its exceptions reach the caller.
        /// </summary>
        private string EncodeBicFids(List<FidsItem> fids)
        {
            var FidsEncoded = new List<fiType>();

            foreach (Ixrano.RALSAVIA.DiagnosticInterface.FidsItem fid in fids)
            {
                var typeEntity = new fiType()
                {
                    fid = fid.Fid,
                    image_ref = fid.ImageRef,
                    lowerfidSpecified = !string.IsNullOrEmpty(fid.LowerFid),
                    function_interface_id = fid.FunctionInterfaceId
                };

                if (typeEntity.lowerfidSpecified)
                {
                    typeEntity.lowerfid = fid.LowerFid;
                }

                FidsEncoded.Add(typeEntity);
            }


            var fidsTypeInstance = new fidsType() { fi = FidsEncoded.ToArray() };
            string encodedFids = null;

            try
            {
                encodedFids = (new EncoderFactory().CreateObjectEncoder()).EncodeContent<fidsType>(fidsTypeInstance);
            }
            catch (Exception)
            {
                throw;
            }
            return encodedFids;
        }

        /// <summary>
        /// Reads a file as XML, deserializes it as a logic-diagram envelope and returns its
        /// description, or an empty string when that is null or empty. Load and deserialization
        /// errors are not caught here.
        /// </summary>
        public string GetProjectDescription(string filePath)
        {
            var project = XElement.Load(filePath);

            var logicDiagram = SerializationFactory.CreateLogicDiagramEnvelopeParser()
                .DeserializeLogicDiagramEnvelope(project);

            string projectDescription = logicDiagram.LogicDiagram.Description;
            if (!string.IsNullOrEmpty(projectDescription))
            {
                return projectDescription;
            }

            return string.Empty;
        }

        private void ProcessBicProgramImport(string bicProgramString)
        {
            Obvavia.IBicProgram bicProgram = this.TryCreateBicProgram(bicProgramString);
            if (bicProgram is null)
            {
                return;
            }

            bool retry;
            do
            {
                retry = false;

                if (!this.CreateNewProject())
                {
                    return;
                }

                // There will always be a default scheme by default, remove it as we will end up with one empty scheme otherwise
                if (this.Project.SchemesAndStatuses.Count > 0)
                {
                    this.Project.DeleteSchema(this.Project.SchemesAndStatuses[0].SchemeName);
                }

                try
                {
                    this.Project.LanguageManager.DecompileBicProgram(bicProgram);
                }
                catch (Obvavia.Errors.Exceptions.DecompilationException e)
                {
                    retry = this.ShowRetryError(e.Message);
                }
                catch (Exception ex)
                {
                    // Other exceptions are shown and end the loop with retry false.
                    this.ShowError($"an error occcured: {ex.Message}");
                }
            }
            while (retry);

            // Runs after every loop exit that did not return early.
            this.Project.LoadProjectFromLanguageManager();
        }

        /// <summary>
        /// Returns the parsed program, or null after showing an error when the factory throws.
        /// </summary>
        private Obvavia.IBicProgram TryCreateBicProgram(string bicProgram)
        {
            try
            {
                var factory = new Obvavia.BicProgramFactory();
                return factory.CreateInstance(bicProgram);
            }
            catch (Exception)
            {
                this.ShowError("Error parsing Bic program string. Make sure it is correcrt and try again");
            }

            return null;
        }

        /// <summary>
        /// Returns the chosen path, or null on cancel. RestoreDirectory makes the dialog restore
        /// the process's current directory when it closes.
        /// </summary>
        private string GetFilePath()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".bic",
                Filter = "SWS Files (*.bic;*.bsws)|*.bic;*.bsws|All files (*.*)|*.*",
                RestoreDirectory = true
            };

            if (openFileDialog.ShowDialog() == true)
            {
                return openFileDialog.FileName;
            }
            return null;
        }

        /// <summary>
        /// Yes returns true and makes the caller's loop create a new project, which offline shows
        /// the vehicle-selection dialog again.
        /// </summary>
        private bool ShowRetryError(string message)
        {
            ExtendedMessageBoxResult retryResult = ExtendedMessageBox.SafeShow(
                            $"An error occured when trying to decompile the bic program: {message}\n" +
                            $"Do you want to select a new configuration and try again?",
                            "Error decompiling bic program string",
                            ExtendedMessageBoxButton.YesNo,
                            ExtendedMessageBoxImage.Question);

            return retryResult == ExtendedMessageBoxResult.Yes;
        }

        private void ShowError(string message)
        {
            ExtendedMessageBox.SafeShow(
                            message,
                            "Error",
                            ExtendedMessageBoxButton.OK,
                            ExtendedMessageBoxImage.Error);
        }

        private void OnProjectClosed()
        {
            // Does nothing when no handler is subscribed.
            this.ProjectClosed?.Invoke();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The null-conditional call does nothing when no view is subscribed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
