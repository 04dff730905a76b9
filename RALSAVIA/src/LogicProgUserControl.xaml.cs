/*
 * Code-behind for the main editor view. It is its own data context and registers a command binding
 * for every menu and toolbar command. Most commands are passed on to the shared Project and
 * ProjectHandler instances or to the current DesignerCanvas. The project handler's load and close
 * events set up and tear down the side panels: on load it renders every diagram off screen, builds
 * search, validation, operator and variable panels, and works out the vehicle generation and
 * introduction period for the status bar. Mouse handlers on the canvas scroll viewer implement
 * hand-tool panning and grow or shrink the canvas at its edges. The diagram combo box, the canvas
 * presenter and the project's current canvas are kept in step through LoadCanvasBySchemeName and
 * SchemaComboBoxSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Obvavia;
using Obvavia.Database;
using Obvavia.InternalVariables;
using Ixrano.RALSAVIA.Application.Commands;
using Ixrano.RALSAVIA.Application.FaultSearch;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.RALSAVIA.Application.View;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.RALSAVIA.Application.ViewModels.DialogServices;
using Ixrano.RALSAVIA.Application.ViewModels.ExpansionUnit;
using Ixrano.RALSAVIA.Application.ViewModels.Library;
using Ixrano.RALSAVIA.Application.ViewModels.Operator;
using Ixrano.RALSAVIA.FileHandler;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Configuration;
using Ixrano.RALSAVIA.Infrastructure.Logic.Product;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Clipboard;
using Ixrano.RALSAVIA.Logic.Configuration;
using Ixrano.RALSAVIA.Logic.ExpansionUnits;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.ApplicationFramework;
using Ixrano.Taldanex.LogFramework;
namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// Interaction logic for LogicProgUserControl.xaml
    /// </summary>
    public partial class LogicProgUserControl : INotifyPropertyChanged
    {

        #region Constants
        #endregion

        #region Readonly Fields
        /// <summary>
        /// Placeholder shown in the diagram description box when a diagram has no description. The
        /// text-changed handler compares against it so that the placeholder is never written into a
        /// canvas as its description.
        /// </summary>
        private readonly string _enterDescriptionText;
        #endregion

        #region Fields
        private const string ApplicationName = "RALSAVIA";
        /// <summary>
        /// Backing field for SilentMode; while true the grid with the tree views and the canvas is
        /// hidden.
        /// </summary>
        private bool _isSilent;
        /// <summary>
        /// Set once in Initialize to the shared Project.Instance. Nearly every handler reads the
        /// current diagram, the scheme list and the project flags through it, so it must be
        /// assigned before any command binding is queried.
        /// </summary>
        private Project _project;
        private OperatorViewModel _operatorViewModel;
        private InternalVariableViewModel _internalVariableViewModel;
        /// <summary>
        /// Backing field for OperatorViewHeight, the bound height of the operator expander row.
        /// </summary>
        private GridLength _operatorViewHeight;
        /// <summary>
        /// Backing field for SignalConfigurationViewHeight, the bound height of the first row in
        /// the Configurable tab.
        /// </summary>
        private GridLength _signalConfigurationViewWidth;
        private ProductType _productType;
        private string _vehicleGeneration;
        private string _startOfIntroductionTime;
        private string _endOfIntroductionTime;
        /// <summary>
        /// Last pointer position inside the canvas scroll viewer during a pan drag, in scroll
        /// viewer coordinates. It is null when no drag is in progress, and
        /// CanvasScrollViewerMouseMove scrolls only while it has a value.
        /// </summary>
        private Point? _lastDragPoint;
        #endregion

        #region Properties
        /// <summary>
        /// Raised by the property setters below so that XAML bindings, which use this control as
        /// DataContext, pick up new values.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; nothing happens when no binding has
        /// subscribed yet.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler? handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Created in the constructor for the shared project and disposed when a project closes.
        /// The merge commands use it, and it is also handed to the library view model.
        /// </summary>
        public MergeHandler MergeHandler { get; }

        public LibraryViewModel LibraryViewModel { get; }

        public SearchViewModel SearchViewModel { get; }

        public ToolBoxItemInformationViewModel ToolBoxItemInformationViewModel { get; }

        /// <summary>
        /// Shown in the Configurable tab and created with the project handler; the signal
        /// configuration import command reads its file through it.
        /// </summary>
        public SignalConfigurationView SignalConfigurationView { get; }

        /// <summary>
        /// Validates the shared project; started in OnProjectLoadedEvent and stopped in
        /// OnProjectClosedEvent.
        /// </summary>
        public ValidateControl ValidateControl { get; }
        /// <summary>
        /// Reset to Undefined when a project closes. Every assignment raises a change notification,
        /// even when the value has not changed; the other simple properties below behave the same
        /// way.
        /// </summary>
        public ProductType ProductType
        {
            get => _productType;
            set
            {
                _productType = value;
                OnPropertyChanged("ProductType");
            }
        }

        /// <summary>
        /// Bound to the first status bar item; set from the chosen vehicle generation's
        /// presentation name when a project loads.
        /// </summary>
        public string VehicleGeneration
        {
            get => _vehicleGeneration;
            set
            {
                _vehicleGeneration = value;
                OnPropertyChanged("VehicleGeneration");
            }
        }

        /// <summary>
        /// Bound to the status bar; it holds the smaller of the two introduction bounds as text, or
        /// the only known bound (see SetIntroductionPeriod).
        /// </summary>
        public string StartOfIntroductionTime
        {
            get => _startOfIntroductionTime;
            set
            {
                _startOfIntroductionTime = value;
                OnPropertyChanged("StartOfIntroductionTime");
            }
        }

        /// <summary>
        /// Bound to the status bar; empty when only one bound of the introduction period is known.
        /// </summary>
        public string EndOfIntroductionTime
        {
            get => _endOfIntroductionTime;
            set
            {
                _endOfIntroductionTime = value;
                OnPropertyChanged("EndOfIntroductionTime");
            }
        }

        /// <summary>
        /// Replaced on every project load and set to null on close; the Operators tab content is
        /// bound to it.
        /// </summary>
        public OperatorViewModel OperatorViewModel
        {
            get => _operatorViewModel; 
            set 
            {
                _operatorViewModel = value;
                OnPropertyChanged("OperatorViewModel");
            } 
        }

        /// <summary>
        /// Replaced on every project load; the Variables tab content is bound to it.
        /// </summary>
        public InternalVariableViewModel InternalVariableViewModel
        {
            get => _internalVariableViewModel;
            set
            {

                _internalVariableViewModel = value;
                OnPropertyChanged("InternalVariableViewModel");
            }
        }

        /// <summary>
        /// Set to 200 pixels once a project has loaded, which gives the operator panel its starting
        /// height.
        /// </summary>
        public GridLength OperatorViewHeight 
        {

            get => _operatorViewHeight;
            set
            {
                _operatorViewHeight = value;
                OnPropertyChanged("OperatorViewHeight");
            }
        }

        /// <summary>
        /// Set to 200 pixels in the constructor; the Configurable tab's first row takes this
        /// height.
        /// </summary>
        public GridLength SignalConfigurationViewHeight
        {

            get => _signalConfigurationViewWidth;
            set
            {
                _signalConfigurationViewWidth = value;
                OnPropertyChanged("SignalConfigurationViewHeight");
            }
        }

        /// <summary>
        /// Exposed as a property so that the XAML can bind to the handler's signal, hardware and
        /// switch trees and to the project's expansion units.
        /// </summary>
        public ProjectHandler ProjectHandler => ProjectHandler.Instance;

        public RalsaviaManager RalsaviaManager => RalsaviaManager.Instance;

        /// <summary>
        /// Returns the shared project assigned in Initialize.
        /// </summary>
        public Project CurrentProject => _project;
        /// <summary>
        /// The diagram currently shown. It is null when no project is open or no diagram is
        /// selected, so command handlers test it before use.
        /// </summary>
        public DesignerCanvas? Canvas => _project?.CurrentCanvas;

        /// <summary>
        /// Setup capabilities for all UIItem categories search functionality.
        /// </summary>
        private void SetSearchContexts()
        {
            // The signal and hardware trees are always searched; the null-forgiving operators rely
            // on the project handler having built both by the time a project is loaded.
            List<CategoryBase> searchCategories = new List<CategoryBase>
            {
                ProjectHandler.SignalTree!,
                ProjectHandler.MasterHardwareTree!,
            };

            // The switch tree is optional, so it is searched only when the project handler has
            // one.
            if(ProjectHandler.SwitchTree != null)
            {
                searchCategories.Add(ProjectHandler.SwitchTree);
            }

            // An expansion unit without a configured execution, or whose execution has no category
            // structure, adds nothing to the search.
            foreach (ExpansionUnit expansionUnit in _project.Product.ExpansionUnits)
            {
                ExpansionUnitExecution? configuredExecution = expansionUnit.ConfiguredExpansionUnitExecution;

                if (configuredExecution != null && configuredExecution.CategoryStructure != null)
                {
                    searchCategories.Add(configuredExecution.CategoryStructure);
                }
            }

            // Replaces all previous search contexts; called on project load and again whenever an
            // expansion unit's configured execution changes.
            SearchViewModel.SetSearchContexts(searchCategories);
        }
        
        /// <summary>
        /// Answers the project's OnReplaceItems request. It lists the affected items in a modal
        /// dialog and returns true only for an explicit accept; a cancelled or closed dialog (false
        /// or null result) counts as a refusal.
        /// </summary>
        private bool ProjectOnReplaceItems(List<UIItem> uiitems)
        {
            AffectedItems affectedItems = new AffectedItems(uiitems);
            affectedItems.ShowDialog();
            return affectedItems.DialogResult == true;
        }

        #endregion

        #region Construction
        /// <summary>
        /// Builds the visual tree first and then, inside one try block, wires up state, command
        /// bindings, child view models and project events. If a step throws, the exception is
        /// logged and the steps after it in the block are skipped.
        /// </summary>
        public LogicProgUserControl()
        {
            // InitializeComponent
            InitializeComponent();
            // Initialize must run before DataContext is set and before any command binding exists,
            // because it assigns _project, which the CanExecute handlers read as soon as WPF
            // queries them.
            try
            {
                // setup instance variables
                Initialize();
                
                // With DataContext set to this control, the XAML binds to properties such as
                // ProjectHandler, OperatorViewModel, LibraryViewModel and the status bar texts.
                DataContext = this;
                
                // The placeholder text is read from resources once and never changes afterwards.
                _enterDescriptionText = Utils.GetText("EnterDescriptionText");
                // setup commands
                var newScheme = new CommandBinding(ApplicationCommands.New );
                // Each routed command gets a binding: the CanExecute handler enables or disables
                // the menu items and buttons, and the Executed handler does the work. WPF queries
                // CanExecute often, for example on focus and input changes, so those handlers run
                // many times.
                newScheme.Executed += NewCommandBindingExecuted;
                newScheme.CanExecute += NewCommandBindingCanExecute;
                CommandBindings.Add(newScheme); 
                
                var deleteScheme = new CommandBinding(UserCommands.DeleteSchema);
                deleteScheme.Executed += DeleteSchemaCommandBindingExecuted;
                deleteScheme.CanExecute += DeleteSchemaCommandBindingCanExecute;
                CommandBindings.Add(deleteScheme);

                var save = new CommandBinding(ApplicationCommands.Save);
                save.Executed += SaveExecuted;
                save.CanExecute += SaveCommandBindingCanExecute;
                CommandBindings.Add(save);

                var saveAs = new CommandBinding(ApplicationCommands.SaveAs);
                saveAs.Executed += SaveAsExecuted;
                saveAs.CanExecute += SaveAsCommandBindingCanExecute;
                CommandBindings.Add(saveAs);

                var saveAsZbic = new CommandBinding(UserCommands.SaveAsZbic);
                saveAsZbic.Executed += SaveAsZbicExecuted;
                saveAsZbic.CanExecute += SaveAsZbicCanExecute;
                CommandBindings.Add(saveAsZbic);

                var undo = new CommandBinding(ApplicationCommands.Undo);
                undo.Executed += UndoCommandBindingExecuted;
                undo.CanExecute += UndoCommandBindingCanExecute;
                CommandBindings.Add(undo);

                var redo = new CommandBinding(ApplicationCommands.Redo);
                redo.Executed += RedoCommandBindingExecuted;
                redo.CanExecute += RedoCommandBindingCanExecute;
                CommandBindings.Add(redo);

                var deleteSelectedItem = new CommandBinding(UserCommands.DeleteSelectedItem);
                deleteSelectedItem.Executed += DeleteSelectedItemCommandBindingExecuted;
                deleteSelectedItem.CanExecute += DeleteSelectedItemCommandBindingCanExecute;
                CommandBindings.Add(deleteSelectedItem);

                var deleteConnection = new CommandBinding(UserCommands.DeleteConnection);
                deleteConnection.Executed += DeleteConnectionCommandBindingExecuted;
                deleteConnection.CanExecute += DeleteConnectionCommandBindingCanExecute;
                CommandBindings.Add(deleteConnection);

                var deleteAllItems = new CommandBinding(UserCommands.DeleteAllItems);
                deleteAllItems.Executed += DeleteAllItemsCommandBindingExecuted;
                deleteAllItems.CanExecute += DeleteAllItemsCommandBindingCanExecute;
                CommandBindings.Add(deleteAllItems);

                var deleteAllConnections = new CommandBinding(UserCommands.DeleteAllConnections);
                deleteAllConnections.Executed += DeleteAllConnectionsCommandBindingExecuted;
                deleteAllConnections.CanExecute += DeleteAllConnectionsCommandBindingCanExecute;
                CommandBindings.Add(deleteAllConnections);

                var zoomIn = new CommandBinding(UserCommands.ZoomIn);
                zoomIn.Executed += ZoomInCommandBindingExecuted;
                zoomIn.CanExecute += ZoomInCommandBindingCanExecute;
                CommandBindings.Add(zoomIn);

                var zoomOut = new CommandBinding(UserCommands.ZoomOut);
                zoomOut.Executed += ZoomOutCommandBindingExecuted;
                zoomOut.CanExecute += ZoomOutCommandBindingCanExecute;
                CommandBindings.Add(zoomOut);

                var actualSize = new CommandBinding(UserCommands.ActualSize);
                actualSize.Executed += ActualSizeCommandBindingExecuted;
                actualSize.CanExecute += ActualSizeCommandBindingCanExecute;
                CommandBindings.Add(actualSize);

                var flash = new CommandBinding(UserCommands.Flash);
                flash.Executed += FlashCommandBindingExecuted;
                flash.CanExecute += FlashCommandBindingCanExecute;
                CommandBindings.Add(flash);

                var print = new CommandBinding(UserCommands.Print);
                print.Executed += PrintCommandBindingExecuted;
                print.CanExecute += PrintCommandBindingCanExecute;
                CommandBindings.Add(print);

                var truthTable = new CommandBinding(UserCommands.TruthTable);
                truthTable.Executed += TruthTableCommandBindingExecuted;
                truthTable.CanExecute += TruthTableCommandBindingCanExecute;
                CommandBindings.Add(truthTable);

                var simulate = new CommandBinding(UserCommands.Simulate);
                simulate.Executed += SimulateCommandBindingExecuted;
                simulate.CanExecute += SimulateCommandBindingCanExecute;
                CommandBindings.Add(simulate);

                var diagnose = new CommandBinding(UserCommands.Diagnose);
                diagnose.Executed += DiagnoseCommandBindingExecuted;
                diagnose.CanExecute += DiagnoseCommandBindingCanExecute;
                CommandBindings.Add(diagnose);

                var closeProject = new CommandBinding(UserCommands.CloseProject);
                closeProject.Executed += CloseProjectCommandBindingExecuted;
                closeProject.CanExecute += CloseProjectCommandBindingCanExecute;
                CommandBindings.Add(closeProject);

                var addExpansion = new CommandBinding(UserCommands.AddExpansionNode);
                addExpansion.Executed += AddExpansionCommandBindingExecuted;
                addExpansion.CanExecute += AddExpansionCommandBindingCanExecute;
                CommandBindings.Add(addExpansion);

                var readBci = new CommandBinding(UserCommands.ReadBci);
                readBci.Executed += ReadBciCommandBindingExecuted;
                readBci.CanExecute += ReadBciCommandBindingCanExecute;
                CommandBindings.Add(readBci);

                var openProject = new CommandBinding(UserCommands.OpenProject);
                openProject.Executed += OpenProjectExecuted;
                openProject.CanExecute += OpenProjectCanExecute;
                CommandBindings.Add(openProject);

                var newProject = new CommandBinding(UserCommands.NewProject);
                newProject.Executed += NewProjectExecuted;
                newProject.CanExecute += NewProjectCanExecute;
                CommandBindings.Add(newProject);

                // Only CanExecute is bound for the lock command; it just enables or disables the
                // toggle button, and LockUnlockToggleButtonClick does the locking itself.
                var lockUnlockSchema = new CommandBinding(UserCommands.LockUnlockSchema);
                lockUnlockSchema.CanExecute += LockUnlockSchemaCanExecute;
                CommandBindings.Add(lockUnlockSchema);

                var mergeProject = new CommandBinding(UserCommands.MergeProject);
                mergeProject.Executed += MergeProjectExecuted;
                mergeProject.CanExecute += MergeProjectCanExecute;
                CommandBindings.Add(mergeProject);

                var generateString = new CommandBinding(UserCommands.GenerateString);
                generateString.Executed += GenerateStringExecuted;
                generateString.CanExecute += GenerateStringCanExecute;
                CommandBindings.Add(generateString);

                var generateStringAndBicFids = new CommandBinding(UserCommands.GenerateStringAndBicFids);
                // No CanExecute handler is attached, so WPF treats this command as enabled
                // whenever its route reaches this binding, even without an open project.
                generateStringAndBicFids.Executed += GenerateStringAndFidsExecute;

                this.CommandBindings.Add(generateStringAndBicFids);


                var readString = new CommandBinding(UserCommands.ReadString);
                readString.Executed += ReadStringExecuted;
                readString.CanExecute += ReadStringCanExecute;
                CommandBindings.Add(readString);

                var autoResizeSchema = new CommandBinding(UserCommands.AutoResizeSchema);
                autoResizeSchema.Executed += AutoResizeSchemaExecuted;
                autoResizeSchema.CanExecute += AutoResizeSchemaCanExecute;
                CommandBindings.Add(autoResizeSchema);

                var editSettings = new CommandBinding(UserCommands.EditSettings);
                editSettings.Executed += EditSettingsExecuted;
                editSettings.CanExecute += EditSettingsCanExecute;
                CommandBindings.Add(editSettings);

                var saveFunction = new CommandBinding(UserCommands.SaveFunction);
                saveFunction.Executed += SaveFunctionExecuted;
                saveFunction.CanExecute += SaveFunctionCanExecute;
                CommandBindings.Add(saveFunction);

                var saveSignalDefinitions = new CommandBinding(UserCommands.SaveSignalDefinitions);
                saveSignalDefinitions.Executed += SaveSignalDefinitionsExecuted;
                saveSignalDefinitions.CanExecute += SaveSignalDefinitionsCanExecute;
                CommandBindings.Add(saveSignalDefinitions);

                var mergeProjectWithFunction = new CommandBinding(UserCommands.MergeProjectWithFunction);
                mergeProjectWithFunction.Executed += MergeProjectWithFunctionExecuted;
                mergeProjectWithFunction.CanExecute += MergeProjectWithFunctionCanExecute;
                CommandBindings.Add(mergeProjectWithFunction);

                var expandCategory = new CommandBinding(UserCommands.ExpandCategory);
                expandCategory.Executed += ExpandCategoryExecuted;
                expandCategory.CanExecute += ExpandCategoryCanExecute;
                CommandBindings.Add(expandCategory);

                var collapseCategory = new CommandBinding(UserCommands.CollapseCategory);
                collapseCategory.Executed += CollapseCategoryExecuted;
                collapseCategory.CanExecute += CollapseCategoryCanExecute;
                CommandBindings.Add(collapseCategory);

                var hideAliases = new CommandBinding(UserCommands.HideAliases);
                hideAliases.Executed += HideAliasesExecuted;
                hideAliases.CanExecute += HideAliasesCanExecute;
                CommandBindings.Add(hideAliases);

                var recentFiles = new CommandBinding(UserCommands.RecentFiles);
                recentFiles.Executed += RecentFilesExecuted;
                recentFiles.CanExecute += RecentFilesCanExecute;
                CommandBindings.Add(recentFiles);

                var userManual = new CommandBinding(UserCommands.UserManual);
                userManual.Executed += UserManualExecuted;
                userManual.CanExecute += UserManualCanExecute;
                CommandBindings.Add(userManual);

                var releaseNotes = new CommandBinding(UserCommands.ReleaseNotes);
                releaseNotes.Executed += ReleaseNotesExecuted;
                releaseNotes.CanExecute += ReleaseNotesCanExecute;
                CommandBindings.Add(releaseNotes);

                var copy = new CommandBinding(UserCommands.Copy);
                copy.Executed += CopyExecuted;
                copy.CanExecute += CopyCanExecute;
                CommandBindings.Add(copy);

                var paste = new CommandBinding(UserCommands.Paste);
                paste.Executed += PasteExecuted;
                paste.CanExecute += PasteCanExecute;
                CommandBindings.Add(paste);

                var cut = new CommandBinding(UserCommands.Cut);
                cut.Executed += CutExecuted;
                cut.CanExecute += CutCanExecute;
                CommandBindings.Add(cut);

                var find = new CommandBinding(UserCommands.Find);
                find.Executed += FindExecuted;
                find.CanExecute += FindCanExecute;
                CommandBindings.Add(find);

                var addText = new CommandBinding(UserCommands.AddText);
                addText.Executed += AddTextExecuted;
                addText.CanExecute += AddTextCanExecute;
                CommandBindings.Add(addText);

                var importSignalConfigurations = new CommandBinding(UserCommands.ImportSignalConfigurations);
                importSignalConfigurations.Executed += ImportSignalConfigurationExecuted;
                importSignalConfigurations.CanExecute += ImportSignalConfigurationCanExecute;
                CommandBindings.Add(importSignalConfigurations);

                // As with the string-and-FIDs command, no CanExecute handler is attached, so this
                // command is enabled whenever its route reaches this binding.
                var importBICForSWS = new CommandBinding(UserCommands.ImportBICForSWS);
                importBICForSWS.Executed += ImportBICForSWSExecuted;
                CommandBindings.Add(importBICForSWS);

                // Stores this control on the manager singleton.
                RalsaviaManager.Instance.UserControl = this;

                // Before replacing items, the project asks this control for confirmation through
                // ProjectOnReplaceItems.
                Project.Instance.OnReplaceItems += ProjectOnReplaceItems;


                // The merge handler and the validator work on the same project singleton that
                // _project refers to.
                MergeHandler = new MergeHandler(Project.Instance);
                LibraryViewModel = new LibraryViewModel(MergeHandler, new DialogServices());
                SearchViewModel = new SearchViewModel();
                ValidateControl = new ValidateControl(Project.Instance);
                ToolBoxItemInformationViewModel = new ToolBoxItemInformationViewModel();

                SignalConfigurationView = new SignalConfigurationView(ProjectHandler);
                SignalConfigurationViewHeight = new GridLength(200);

                // Diagram switches can be requested both through the utility class and through the
                // project; both end in LoadCanvasBySchemeName.
                Utils.ChangeSchemeEvent += LoadCanvasBySchemeName;

                Project.Instance.ChangeSchemeEvent += LoadCanvasBySchemeName;

                // The close and load events drive the teardown and setup of the side panels; see
                // OnProjectClosedEvent and OnProjectLoadedEvent.
                ProjectHandler.ProjectClosed += OnProjectClosedEvent;

                ProjectHandler.ProjectLoaded += OnProjectLoadedEvent;

                

                // After signal definitions are merged, the Configurable tab is brought forward if
                // the project shows it at all.
                ProjectHandler.Project.SignalDefinitionsMergedTabEvent += OnSignalDefinitionMerged;

                // Mouse up is subscribed in both the preview and the bubbling phase, so one
                // release can run CanvasScrollViewerMouseButtonUp twice. A second run either
                // returns early because panning is already off, or repeats the same cursor and
                // capture reset.
                _canvasScrollViewer.MouseUp += CanvasScrollViewerMouseButtonUp;
                _canvasScrollViewer.PreviewMouseUp += CanvasScrollViewerMouseButtonUp;
                // A pan starts in the preview phase, so the scroll viewer sees the press before
                // any canvas item under the pointer.
                _canvasScrollViewer.PreviewMouseDown += CanvasScrollViewerMouseButtonDown;
                _canvasScrollViewer.MouseMove += CanvasScrollViewerMouseMove;
                // The wheel handler grows or shrinks the canvas height as the user scrolls past
                // its ends.
                _canvasScrollViewer.PreviewMouseWheel += CanvasScrollViewerPreviewMouseWheel;

            }
            catch (Exception e)
            {
                // Setup failures are logged as serious events and not rethrown, so the control is
                // still created.
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(Utils.GetCompleteExceptionInfo(e));
            }
            // Loaded is subscribed outside the try block, so the window title is set even if setup
            // failed.
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            string version = Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager.Configuration.Version;
            if (version.Contains('.'))
            {
                int count = version.Count(x => x == '.');
                for (int i = 0; i < count - 2; i++)
                {
                    version = version.Substring(0, version.LastIndexOf('.'));
                }
            }


            // In R&D mode a warning suffix is appended to the title.
            var isRDMode = Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager.Configuration.RDMode;
            System.Windows.Application.Current.MainWindow.Title = "RALSAVIA " + version + (isRDMode ? " - for internal R&D use only!" : "");
            
        }

        /// <summary>
        /// Runs after the project handler has loaded a project. It selects the first diagram,
        /// renders all canvases off screen, rebuilds search and validation, creates fresh operator
        /// and variable view models with their handlers, and fills the status bar.
        /// </summary>
        private void OnProjectLoadedEvent()
        {
            // Selecting index 0 raises SchemaComboBoxSelectionChanged, which makes the first
            // diagram the current canvas.
            _schemaComboBox.SelectedIndex = 0;
            // Every canvas is loaded once in a hidden presenter; see SilentlyLoadCanvases.
            SilentlyLoadCanvases();
            SetSearchContexts();
            ValidateControl.StartValidation();


            // New view models are created on every load; OnProjectClosedEvent detaches the old
            // operator items' selection handlers before the next load.
            OperatorViewModel = new OperatorViewModel(ProjectHandler);
            InternalVariableViewModel = new InternalVariableViewModel(ProjectHandler);
            // Shows a message box when the variable view model reports that no more internal
            // variables fit.
            InternalVariableViewModel.NoMoreSpaceForInternalVariables += OnNoMoreSpaceForInternalVariables;

            OperatorViewHeight = new GridLength(200);

            // Variables added later get their tool box items hooked up through
            // InternalVariableManager_InternalVariableAdded.
            _project.InternalVariableManager.InternalVariableAdded += InternalVariableManager_InternalVariableAdded;

            // Existing internal variables route their property changes to Item_PropertyChanged,
            // which reacts only when a ToolBoxItem becomes selected.
            foreach (CategoryBase item in _project.InternalVariableManager.InternalVariables)
            {
                item.PropertyChanged += Item_PropertyChanged;
            }

            // Selecting an operator shows its description in the right-hand panel.
            foreach (OperatorItemViewModel operatorItemViewModel in OperatorViewModel.OperatorItems)
            {
                operatorItemViewModel.OnSelect += OnItemSelected;
            }

            // Search contexts include each unit's configured execution, so they are rebuilt
            // whenever one changes; these lambdas are not removed when the project closes.
            foreach (var expansionUnit in ProjectHandler.Project.Product.ExpansionUnits)
            {
                expansionUnit.ConfiguredExpansionUnitExecutionChanged += (sender, args) =>
                {
                    SetSearchContexts();
                };
            }

            // vehicleGenerations receives the full list; vehicleGeneration receives only the
            // generations whose product matches this project's FPC execution.
            GetVehicleGenerations(out var vehicleGenerations, out var vehicleGeneration);
      
            // The status bar fields are updated only when a master complete number exists for the
            // product's complete number; otherwise they keep their previous text.
            if (Logic.Manager.Instance.ResourceManager.GetMasterCompleteNumber(
                    _project.Product.CompleteNumber, out var masterCompleteNumber))
            {
                IVehicleGeneration selectedVehicleGeneration =  GetSelectedVehicleGeneration(
                    vehicleGenerations, vehicleGeneration, masterCompleteNumber);
                VehicleGeneration = selectedVehicleGeneration.NamePresentation;
                // Both bounds start at zero and stay zero when no introduction time matches the
                // master complete number; SetIntroductionPeriod then shows 0 and an empty end.
                var period1 = 0u;
                var period2 = 0u;
                GetIntroductionPeriod(selectedVehicleGeneration, masterCompleteNumber, ref period1, ref period2);
                SetIntroductionPeriod(period1, period2);
            }
        }

        /// <summary>
        /// Shows an information box with the resource texts for the maximum number of variables.
        /// </summary>
        private void OnNoMoreSpaceForInternalVariables(object sender, EventArgs e)
        {

            string message = UIResources.Get<string>(ApplicationName, "MaxNumberOfVariablesText");
            string messageBoxHeaderText = UIResources.Get<string>(ApplicationName, "MaxNumberOfVariablesLabel");

            ExtendedMessageBox.SafeShow(message, messageBoxHeaderText, ExtendedMessageBoxButton.OK,
                ExtendedMessageBoxImage.Information);
        }

        /// <summary>
        /// Reacts only to an InternalVariable sender. A variable without a presentation name is
        /// given a default one built from a resource text and the database's name suffix for its
        /// Cid, which must therefore be set by then.
        /// </summary>
        private void InternalVariableManager_InternalVariableAdded(object? sender, EventArgs e)
        {
            if (sender is not InternalVariable variable) return;
            List<ToolBoxItem> toolBoxItems = _project.InternalVariableManager.GetToolBoxItemsFromInternalVariable(variable);

            if (string.IsNullOrEmpty(variable.PresentationName))
            {
                string newPresentationName = UIResources.Get<string>("RALSAVIA", "VariableText") + " " +
                                             Project.Instance.LanguageManager.Database.GetSignalNameSuffixForIdentifier(variable.Cid!.Value);
                _project.InternalVariableManager.UpdateInternalVariablePresentationName(variable, newPresentationName);
                // Update the presentation text only for newly added items
                foreach (var toolBoxItem in toolBoxItems)
                {
                    toolBoxItem.OriginalPresentationText = newPresentationName;
                    toolBoxItem.PresentationText = newPresentationName;
                }
            }

            // Every tool box item of the variable, renamed or not, reports its selection changes
            // to Item_PropertyChanged.
            foreach (ToolBoxItem toolBoxItem in toolBoxItems)
            {
                toolBoxItem.PropertyChanged += Item_PropertyChanged;
            }
        }

        /// <summary>
        /// Acts only when the sender is a ToolBoxItem, the changed property is IsSelected and the
        /// item is now selected; deselection and other property changes are ignored.
        /// </summary>
        private void Item_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is not ToolBoxItem toolBoxItem ||
                e.PropertyName != "IsSelected" ||
                (!(sender as ToolBoxItem)?.IsSelected ?? false)) return;

            OnItemSelected(sender as ToolBoxItem);
        }

        /// <summary>
        /// A drag starts on a middle-button press, or on a left-button press while panning is
        /// already on. A middle press always turns panning on for the canvas. A press beyond the
        /// viewport width or height, such as on a scroll bar, switches panning on but records no
        /// drag point.
        /// </summary>
        private void CanvasScrollViewerMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null) return;

            if ((e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed) ||
                (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed && CurrentProject.CurrentCanvas.PanningEnabled))
            {
                CurrentProject.CurrentCanvas.PanningEnabled = true;              
                Point currentPoint=e.GetPosition(_canvasScrollViewer);
                if (currentPoint.X > _canvasScrollViewer.ViewportWidth ||
                    currentPoint.Y > _canvasScrollViewer.ViewportHeight)
                   return;
                // The grab cursor is loaded from the application's resources on every press.
                var hand_grab = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RALSAVIA;component/Resources/hand_grab.cur",UriKind.RelativeOrAbsolute)).Stream);
                _canvasScrollViewer.Cursor = hand_grab;
                // The recorded point lets CanvasScrollViewerMouseMove start scrolling, and mouse
                // capture keeps move and release events coming to the scroll viewer even when the
                // pointer leaves it.
                _lastDragPoint = currentPoint;
                Mouse.Capture(_canvasScrollViewer);
            }
        }

        /// <summary>
        /// While a button is held and panning is on, scrolls by the opposite of the pointer
        /// movement so that the content follows the pointer. Example: moving the pointer 30 pixels
        /// right and 10 up changes the horizontal offset by −30 and the vertical offset by +10.
        /// </summary>
        private void CanvasScrollViewerMouseMove(object sender, MouseEventArgs e)
        {
            if (Canvas == null)
                return;

            if (Mouse.MiddleButton == MouseButtonState.Pressed || Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!Canvas.PanningEnabled)
                    return;

                if (_lastDragPoint.HasValue)
                {
                    
                    Point posNow = e.GetPosition(_canvasScrollViewer);
                    double dX = posNow.X - _lastDragPoint.Value.X;
                    double dY = posNow.Y - _lastDragPoint.Value.Y;

                    // The drag point is updated on every move, so each move scrolls only by the
                    // distance since the previous one.
                    _lastDragPoint = posNow;

                    _canvasScrollViewer.ScrollToHorizontalOffset(_canvasScrollViewer.HorizontalOffset - dX);
                    _canvasScrollViewer.ScrollToVerticalOffset(_canvasScrollViewer.VerticalOffset - dY);
                    // When a scroll bar is hidden the offset in that direction cannot change, so
                    // the canvas is grown or shrunk by one pixel per move. Only the first matching
                    // case runs, and shrinking stops once the canvas reports its minimum size.
                    if (_canvasScrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible && dY < 0) {
                        CurrentProject.CurrentCanvas.Height += 1;
                    } else if (_canvasScrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible &&
                               dY > 0 && !CurrentProject.CurrentCanvas.IsMinCanvasHeigt()) {
                        CurrentProject.CurrentCanvas.Height -= 1;
                    } else if (_canvasScrollViewer.ComputedHorizontalScrollBarVisibility !=
                               Visibility.Visible && dX < 0) {
                        CurrentProject.CurrentCanvas.Width += 1;
                    } else if (_canvasScrollViewer.ComputedHorizontalScrollBarVisibility !=
                               Visibility.Visible && dX > 0 && !CurrentProject.CurrentCanvas.IsMinCanvasWidth()) {
                        CurrentProject.CurrentCanvas.Width -= 1;
                    }

                }
            }
        }

        /// <summary>
        /// Ignored unless panning is on. Releasing the middle button ends the drag, switches
        /// panning off and unchecks the Pan toggle. Releasing another button ends the drag but
        /// leaves panning on and shows the open-hand cursor for the next drag.
        /// </summary>
        private void CanvasScrollViewerMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null || !CurrentProject.CurrentCanvas.PanningEnabled) return;

            if (e.ChangedButton == MouseButton.Middle)
            {
                _canvasScrollViewer.Cursor = Cursors.Arrow;
                _canvasScrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
                // Disable panning when mouse button released
                CurrentProject.CurrentCanvas.PanningEnabled = false;
                EnablePanningButton.IsChecked = false;
            }
            else
            {
                var hand_normal = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RALSAVIA;component/Resources/hand_normal.cur",UriKind.RelativeOrAbsolute)).Stream);
                _canvasScrollViewer.Cursor = hand_normal;
                _canvasScrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
            }

        }

        /// <summary>
        /// Does nothing while left Ctrl is held, or Ctrl together with numeric plus or minus, or
        /// while a settings widget is visible. Otherwise, scrolling down at the bottom grows the
        /// canvas by 10 pixels, and scrolling up shrinks it by 10 unless it is at minimum height.
        /// The event is not marked handled, so the scroll viewer still scrolls.
        /// </summary>
        private void CanvasScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (CurrentProject.CurrentCanvas == null)
                return;

            if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                (Keyboard.IsKeyDown(Key.Subtract) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))) ||
            (Keyboard.IsKeyDown(Key.Add) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))))
                return;

            // While any settings widget on the canvas is visible, the canvas size is left alone.
            foreach (var settings in CurrentProject.CurrentCanvas.Children.OfType<UIItem>())
            {
                if (settings.SettingsVisible)
                    return;
            }

            var scrollViewer = (ScrollViewer)sender;
            if (e.Delta < 0 && CurrentProject.CurrentCanvas != null)
            {
                
                // The canvas grows only once the view is already at the bottom, so the wheel first
                // scrolls normally and only then extends the canvas.
                if (scrollViewer.VerticalOffset.Equals(scrollViewer.ScrollableHeight))
                    CurrentProject.CurrentCanvas.Height += 10;
            }
            // A wheel-up delta shrinks the height at any scroll position, down to the canvas's
            // minimum height.
            if (e.Delta > 0 && CurrentProject.CurrentCanvas != null && !CurrentProject.CurrentCanvas.IsMinCanvasHeigt())
            {
                CurrentProject.CurrentCanvas.Height -= 10;
                
                if (scrollViewer.VerticalOffset.Equals(scrollViewer.ScrollableHeight))
                   scrollViewer.ScrollToBottom();
                
            }
            
        }

        /// <summary>
        /// Grows or shrinks the canvas when the user drags a scroll bar or pans to an edge while a
        /// mouse button is held. It is ignored while either Ctrl key is down. At most one
        /// adjustment is made per event, checked in the order bottom, right, top, left.
        /// </summary>
        private void OnCanvasScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
            (Keyboard.IsKeyDown(Key.Subtract) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))) ||
            (Keyboard.IsKeyDown(Key.Add) && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))))
                return;

            var scrollViewer = (ScrollViewer)sender;
            // ScrollChanged also bubbles up from scroll viewers inside the canvas; only events
            // raised by the canvas scroll viewer itself are handled.
            if (((ScrollViewer)e.OriginalSource).Name != "_canvasScrollViewer") return;

            if (Mouse.MiddleButton == MouseButtonState.Pressed || Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (CurrentProject.CurrentCanvas != null)
                {
                    // Scrolling down to the very bottom adds one pixel of height, so the view can
                    // be moved further down.
                    if (e.VerticalChange > 0)
                    {
                        // Bottom
                        if (scrollViewer.VerticalOffset.Equals(scrollViewer.ScrollableHeight))
                        {
                            CurrentProject.CurrentCanvas.Height += 1;
                            return;
                        }
                    }

                    // Reaching the right end adds 10 pixels of width.
                    if (e.HorizontalChange > 0)
                    {
                        // Right
                        if (scrollViewer.HorizontalOffset.Equals(scrollViewer.ScrollableWidth))
                        {
                            CurrentProject.CurrentCanvas.Width += 10;
                            return;
                        }
                    }

                    // Scrolling up, or resting at the top, removes one pixel of height while the
                    // vertical scroll bar is shown and the canvas is above its minimum height.
                    if (e.VerticalChange < 0 || scrollViewer.VerticalOffset.Equals(0))
                    {
                        // Top/up
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible &&
                            !CurrentProject.CurrentCanvas.IsMinCanvasHeigt())
                        {
                            if (scrollViewer.VerticalOffset > 0)
                            {
                                CurrentProject.CurrentCanvas.Height -= 1;
                            }
                            else
                            {
                                CurrentProject.CurrentCanvas.Height -= 1;
                            }
                            return;
                        }
                    }

                    // Scrolling left, or resting at the left end, removes 0.1 pixel of width under
                    // the matching conditions; this is the last case, so no return follows.
                    if (e.HorizontalChange < 0 || scrollViewer.HorizontalOffset.Equals(0))
                    {
                        // Left
                        if (scrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible &&
                            !CurrentProject.CurrentCanvas.IsMinCanvasWidth())
                        {
                            if (scrollViewer.HorizontalOffset > 0)
                            {
                                CurrentProject.CurrentCanvas.Width -= 0.1;
                            }
                            else
                            {
                                CurrentProject.CurrentCanvas.Width -= 0.1;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the Pan toggle restores the arrow cursor.
        /// </summary>
        private void PanningButtonUnchecked(object sender, RoutedEventArgs e)
        {
            _canvasScrollViewer.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Checking the Pan toggle shows the open-hand cursor loaded from the application's
        /// resources.
        /// </summary>
        private void PanningButtonChecked(object sender, RoutedEventArgs e)
        {
            var hand_normal = new System.Windows.Input.Cursor(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RALSAVIA;component/Resources/hand_normal.cur",UriKind.RelativeOrAbsolute)).Stream);
            _canvasScrollViewer.Cursor = hand_normal;
        }

        private void ResetCanvasButtonClick(object sender, RoutedEventArgs e)
        {
            CurrentProject.CurrentCanvas?.MoveItemsToStartPositon();
        }

        /// <summary>
        /// Each shrink or expand step is 100 pixels; shrinking is refused once the canvas reports
        /// its minimum height or width.
        /// </summary>
        private void ShrinkCanvasHeight(object sender, RoutedEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null ||
                CurrentProject.CurrentCanvas.IsMinCanvasHeigt()) return;

            CurrentProject.CurrentCanvas.Height -= 100;
        }

        /// <summary>
        /// Expanding stops once a dimension exceeds 100000 pixels; a canvas at 99950 can still grow
        /// once, to 100050.
        /// </summary>
        private void ExpandCanvasHeight(object sender, RoutedEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null || CurrentProject.CurrentCanvas.Height > 100000) return;

            CurrentProject.CurrentCanvas.Height += 100;
        }

        private void ShrinkCanvasWidth(object sender, RoutedEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null ||
                CurrentProject.CurrentCanvas.IsMinCanvasWidth()) return;

            CurrentProject.CurrentCanvas.Width -= 100;
        }

        private void ExpandCanvasWidth(object sender, RoutedEventArgs e)
        {
            if (CurrentProject?.CurrentCanvas == null || CurrentProject.CurrentCanvas.Width > 100000) return;

            CurrentProject.CurrentCanvas.Width += 100;
        }

        /// <summary>
        /// Looks up the FPC execution for this project's product type and keeps the vehicle
        /// generations whose product has the same execution, ignoring case. The filter is deferred
        /// LINQ and is evaluated when GetSelectedVehicleGeneration enumerates it.
        /// </summary>
        private void GetVehicleGenerations(out List<IVehicleGeneration> vehicleGenerations, out IEnumerable<IVehicleGeneration> vehicleGeneration)
        {
                var fpc = new Logic.Product.FpcKnower().GetFpcForProductType(_project.Product.ProductType).FpcExecution;
                vehicleGenerations = Logic.Manager.Instance.GetVehicleGenerations();
                vehicleGeneration = vehicleGenerations.Where(vg=>vg.Product.FpcExecution.Equals(fpc, StringComparison.OrdinalIgnoreCase));
        }
        
        /// <summary>
        /// Starts from the first generation of the full list and replaces it with each filtered
        /// generation that has an introduction time for the master complete number, compared
        /// ignoring case. When several match, the last one wins; when none match, the first of the
        /// full list is returned, so that list must not be empty.
        /// </summary>
        private static IVehicleGeneration GetSelectedVehicleGeneration(
            List<IVehicleGeneration>vehicleGenerations, IEnumerable<IVehicleGeneration> vehicleGeneration, string masterCompleteNumber)
        {
            var selectedVehicleGeneration = vehicleGenerations[0];
            foreach (var generation in vehicleGeneration)
            {
                var introductionTime = generation.IntroductionTimes
                    .FirstOrDefault(it => it.EcuReference.Equals(masterCompleteNumber, StringComparison.OrdinalIgnoreCase));
                if (introductionTime != null)
                {
                    selectedVehicleGeneration = generation;
                }
            }

            return selectedVehicleGeneration;
        }

        /// <summary>
        /// For each introduction time whose ECU reference equals the master complete number, takes
        /// its start of production as the first bound and the next entry's as the second, or zero
        /// for the last entry. A later match overwrites an earlier one. Example: Sop values 100,
        /// 200, 300 with a match at index 1 give 200 and 300.
        /// </summary>
        private static void GetIntroductionPeriod(
            IVehicleGeneration selectedVehicleGeneration, string masterCompleteNumber, ref uint svg0, ref uint svg1)
        {
            var i = 0;
            foreach (var introductionTime in selectedVehicleGeneration.IntroductionTimes)
            {
                if (introductionTime.EcuReference.ToString().Equals(masterCompleteNumber, StringComparison.OrdinalIgnoreCase))
                {
                    svg0 = selectedVehicleGeneration.IntroductionTimes[i].Sop;
                    if (i + 1 >= selectedVehicleGeneration.IntroductionTimes.Count)
                    {
                        svg1 = 0;
                    }
                    else
                    {
                        svg1 = selectedVehicleGeneration.IntroductionTimes[i + 1].Sop;
                    }
                }

                i++;
            }
        }

        /// <summary>
        /// Shows the smaller bound as the start and the larger as the end, treating zero as
        /// unknown. With 300 and 200 the result is 200 to 300; with 200 and 0 the start is 200 and
        /// the end is empty; with 0 and 0 the start is 0 and the end is empty.
        /// </summary>
        private void SetIntroductionPeriod(uint svg0, uint svg1)
        {
            StartOfIntroductionTime = Math.Min(svg0, svg1).ToString();
            EndOfIntroductionTime = Math.Max(svg0, svg1).ToString();
            if (StartOfIntroductionTime.Equals("0"))
            {
                StartOfIntroductionTime = Math.Max(svg0, svg1).ToString();
                EndOfIntroductionTime = string.Empty;
            }
        }
        /// <summary>
        /// Undoes what project loading set up: it clears the description panel, disposes the merge
        /// handler, removes the canvas and its description, clears search, stops validation, and
        /// detaches operator selection handlers before dropping the operator view model. Focus then
        /// returns to this control.
        /// </summary>
        private void OnProjectClosedEvent()
        {
            ToolBoxItemInformationViewModel.Clear();
            MergeHandler.Dispose();
            _canvasPresenter.Content = null;
            _schemeDescriptionTextBox.Text = string.Empty;

            SearchViewModel.ClearSearchContexts();
            ValidateControl.StopValidation();
            if (OperatorViewModel != null)
            {
                foreach (OperatorItemViewModel operatorItemViewModel in OperatorViewModel.OperatorItems)
                {
                    operatorItemViewModel.OnSelect -= OnItemSelected;
                }
            }

            OperatorViewModel = null;
            ProductType = ProductType.None;

            this.Focus();
        }

        /// <summary>
        /// Dynamic extern CAN items show their description with the second argument false; all
        /// other items pass true.
        /// </summary>
        private void OnItemSelected(ToolBoxItem item)
        {
            if (item.ItemType == ItemType.DIGITAL_SOFTWARE_INPUT || item.ItemType == ItemType.DIGITAL_SOFTWARE_OUTPUT)
                ToolBoxItemInformationViewModel.ShowDescription(item, false);
            else
                ToolBoxItemInformationViewModel.ShowDescription(item, true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// While silent mode is on, the tree views and canvas are hidden but keep their layout
        /// space; the menus, toolbar and status bar stay visible.
        /// </summary>
        public bool SilentMode
        {
            get
            {
                return _isSilent;
            }
            set
            {
                _isSilent = value;
                _treeViewAndCanvasGrid.Visibility = _isSilent ? Visibility.Hidden : Visibility.Visible;
            }
        }

        /// <summary>
        /// Writes the description box into the current canvas and marks the project as changed, but
        /// only when the text is not the placeholder and differs from the canvas's own description.
        /// Showing a canvas's text or the placeholder therefore never flags unsaved changes.
        /// </summary>
        private void SchemeDescriptionTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {

            if (Canvas != null && _schemeDescriptionTextBox.Text != _enterDescriptionText)
            {
                if (!_schemeDescriptionTextBox.Text.Equals(Canvas.SchemeDescription))
                {
                    Canvas.SchemeDescription = _schemeDescriptionTextBox.Text;
                    _project.HasUnsavedChanges = true;
                }
            }
        }

        /// <summary>
        /// An empty AddedItems, as when the selection is cleared, is ignored; otherwise the chosen
        /// diagram becomes the project's current canvas and is shown.
        /// </summary>
        private void SchemaComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            if (e.AddedItems[0] is not SchemeAndStatus schemeAndStatus)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Change scheme: scheme name does not exist.");
                return;
            }
            LoadCanvasBySchemeName(schemeAndStatus.SchemeName);
        }

        private void TruthTableMenuItemClick()
        {
            // The scenario simulation runs the schema once per true/false combination of its free
            // digital variables; its runs become the rows of the table shown in the grid.
            if (_project.CurrentSchema!.HasErrors)
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("LogicDiagramNotCompleteText"), Utils.GetText("LogicDiagramHeader"), ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);
                return;
            }

            System.Data.DataTable truthTable = null;
            using (var scenarioSimulation = _project.CreateSimulator().RunScenarios(Canvas))
            {
                // The same refusals as the simulation window's scenario calculation.
                if (!scenarioSimulation.IsExecutable)
                {
                    SimulateWindow.ShowMessage("UndefinedAnalogSignalsText");
                }
                else if (scenarioSimulation.VariableCount > 10)
                {
                    SimulateWindow.ShowMessage("TooManyFreeSignalsText");
                }
                else
                {
                    truthTable = TruthTable.Create(scenarioSimulation);
                }
            }
            Canvas!.ScenarioMode = false;
            // The scenario simulation put the wires in fault-search look; the editor shows them plain again.
            foreach (Connection connection in Canvas.GetAllConnections())
            {
                connection.FaultSearchMode = false;
            }

            if (truthTable == null)
            {
                return;
            }

            // The simulation window shows the grid on its truth table tab.
            var truthTableDataGrid = new DataGrid { ItemsSource = truthTable.DefaultView, IsReadOnly = true, AutoGenerateColumns = true };
            PerformSimulation(truthTableDataGrid);
        }

        /// <summary>
        /// Shows the canvas's notifications (locked scheme, pin limits, refused wires). A request
        /// to visualize a block (error list, affected items, function object window) is not shown
        /// as a message: the block's scheme is loaded, and the block is selected and brought into view.
        /// </summary>
        private void CanvasNotification(UIItem item, TypeOfNotification typeOfNotification, string message)
        {
            if (typeOfNotification == TypeOfNotification.VisualizeElement)
            {
                var canvas = item?.ParentDesignerCanvas;
                if (canvas == null)
                {
                    return;
                }
                // A block inside a function block sits on the function's inner canvas, which carries its scheme's name.
                if (canvas.SchemaName != _project.CurrentCanvas?.SchemaName)
                {
                    LoadCanvasBySchemeName(canvas.SchemaName);
                    Utility.Refresh(canvas);
                }
                canvas.DeselectAllSelectedItems();
                item.IsSelected = true;
                canvas.SelectedItems.Add(item);
                item.BringIntoView();
                return;
            }
            ExtendedMessageBox.SafeShow(message, Utils.GetText("Ralsavia"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows the About dialog modally, owned by the main window.
        /// </summary>
        private void AboutMenuItemClick(object sender, RoutedEventArgs e)
        {
            var about = new About { Owner = System.Windows.Application.Current.MainWindow };
            about.ShowDialog();
        }

        /// <summary>
        /// Refuses to simulate a current schema that has errors. Otherwise it puts the canvas in
        /// simulation mode, detaches it from the presenter and hands it to a modal simulation
        /// window. Afterwards the canvas is reattached, the combo box is reselected, text
        /// connection lines are repositioned, and the simulation, scenario and time modes are
        /// switched off.
        /// </summary>
        private void PerformSimulation(DataGrid truthTableDataGrid = null)
        {
            if (_project.CurrentSchema!.HasErrors)
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("LogicDiagramNotCompleteText"), Utils.GetText("LogicDiagramHeader"), ExtendedMessageBoxButton.OK,
                    ExtendedMessageBoxImage.Information);
                return;
            }
            Canvas!.SimulationMode = true;
            Canvas.HideSettingsWidget();
            // The canvas leaves the presenter before it is handed to the simulation window and is
            // put back only after the modal window has closed.
            _canvasPresenter.Content = null;
            var simulateWindow = new SimulateWindow(Canvas) { Owner = System.Windows.Application.Current.MainWindow, TruthTableDataGrid = truthTableDataGrid };
            simulateWindow.ShowDialog();
            _canvasPresenter.Content = Canvas;
            // Finds the index of the entry whose scheme name matches the canvas; when none
            // matches, the default tuple gives index 0.
            _schemaComboBox.SelectedIndex = _project.SchemesAndStatuses.Select((x, n)=> (x, n)).
                FirstOrDefault(x=>x.x.SchemeName == Canvas.SchemaName).n;
            // Text connection lines are recalculated after the canvas is back in this view, so
            // they match its layout here.
            var textConnectionLines = Canvas!.Children.OfType<Connection>().ToList();
            foreach (var line in textConnectionLines)
            {
                line.RecalculatePosition();
            }
            
            Canvas.SimulationMode = false;
            Canvas.ScenarioMode = false;
            Canvas.TimeMode = false;
            Canvas.HideSettingsWidget();
        }

        /// <summary>
        /// Closes every application window from the last index down, because closing a window
        /// removes it from Application.Current.Windows. Closing the main window runs
        /// MainWindowClosing, which deals with unsaved work. An exception stops the loop and is
        /// logged as a warning.
        /// </summary>
        private void MenuItemExitClick(object sender, RoutedEventArgs e)
        {
            try
            {
                for (var i = System.Windows.Application.Current.Windows.Count - 1; i >= 0; i--)
                {
                    var window = System.Windows.Application.Current.Windows[i];
                    if (window != null)
                    {
                        LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Closing window: " + window);
                        window.Close();
                    }
                }

            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to close window: " + exception.Message);
            }

        }

        /// <summary>
        /// Detaches the canvas from the on-screen presenter while the modal print dialog runs, then
        /// reattaches the project's current canvas.
        /// </summary>
        private void PrintButtonClick()
        {
            _canvasPresenter.Content = null;
            var printHandler = new PrintHandler(_project);
            printHandler.ShowPrintDialog();

            _canvasPresenter.Content = _project.CurrentCanvas;
            
        }

        /// <summary>
        /// Scrolls the outer signals scroll viewer by the negated wheel delta: one notch up has a
        /// Delta of 120 and lowers the offset by 120. The event is not marked handled.
        /// </summary>
        private void TreeViewPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var negDelta = -e.Delta;

            _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + negDelta);
        }

        /// <summary>
        /// Return inserts a newline at the caret and moves the caret past it. The change raises
        /// TextChanged, which stores the new description in the canvas.
        /// </summary>
        private void SchemeDescriptionTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                var caretIndex = textBox.CaretIndex;
                if (e.Key == Key.Return)
                {
                    textBox.Text = textBox.Text.Insert(textBox.CaretIndex, "\n");
                    textBox.CaretIndex = caretIndex + 1;
                }
            }
        }

        /// <summary>
        /// Checking locks the canvas at once; unchecking asks for confirmation and unlocks only
        /// when the user answers Ok. The lock command's CanExecute keeps the button disabled
        /// without a canvas, which this handler relies on.
        /// </summary>
        private void LockUnlockToggleButtonClick(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton toggleButton && toggleButton.IsChecked != null)
            {
                var wasLocked = CurrentProject.CurrentCanvas.IsLocked;
                if ((bool)toggleButton.IsChecked)
                {
                    CurrentProject.CurrentCanvas.IsLocked = true;
                }
                else
                {
                    var result = ExtendedMessageBox.SafeShow(Utils.GetText("UnlockLogicDiagramText"),
                        Utils.GetText("UnlockLogicDiagramHeader"), ExtendedMessageBoxButton.OkCancel,
                        ExtendedMessageBoxImage.Question);
                    CurrentProject.CurrentCanvas.IsLocked = result != ExtendedMessageBoxResult.OK;
                }
                toggleButton.IsChecked = CurrentProject.CurrentCanvas.IsLocked;
                if (CurrentProject.CurrentCanvas.IsLocked != wasLocked)
                {
                    CurrentProject.HasUnsavedChanges = true;
                }
            }
        }

        /// <summary>
        /// Passes the SWS import straight to the project handler.
        /// </summary>
        private void ImportBICForSWSExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.ImportBICForSWS();
        }

        /// <summary>
        /// After confirmation, clears and deletes the diagram selected in the combo box. It then
        /// selects the first remaining diagram, or empties the presenter when none remain. When the
        /// project has become empty, the current canvas and the description box are cleared as
        /// well.
        /// </summary>
        private void DeleteButtonClick()
        {
            if (ExtendedMessageBox.SafeShow(Utils.GetText("DeleteCurrentLogicDiagramText"),
                Utils.GetText("DeleteHeader"),
                ExtendedMessageBoxButton.OkCancel, ExtendedMessageBoxImage.Question) ==
                ExtendedMessageBoxResult.Cancel)
            {
                return;
            }

            var schemeAndStatus = _schemaComboBox.SelectedItem as SchemeAndStatus;
            if (schemeAndStatus == null)
            {
                return;
            }
            // The canvas is cleared before its schema is removed from the project.
            Canvas!.ClearCanvas();
            _project.DeleteSchema(schemeAndStatus.SchemeName);
            // With diagrams left, selecting index 0 shows the first one through
            // SchemaComboBoxSelectionChanged.
            if (_schemaComboBox.Items.Count > 0)
            {
                _schemaComboBox.SelectedIndex = 0;
            }
            else
            {
                _canvasPresenter.Content = null;
            }
            if (_project.IsEmpty)
            {
                _project.CurrentCanvas = null;
                _schemeDescriptionTextBox.Clear();
            }
        }

        /// <summary>
        /// Asks for a new alias, rejects an alias already used by a diagram, and applies it to the
        /// canvas, the project's scheme list and the tool box item status manager. A cancelled
        /// dialog changes nothing.
        /// </summary>
        private void ChangeSchemeNameButtonClick(object sender, RoutedEventArgs e)
        {
            if (Canvas == null)
            {
                return;
            }
            var changeSchemeNameDialog = new ChangeSchemeNameDialog(((SchemeAndStatus)_schemaComboBox.SelectedItem).SchemeNameAlias);
            var dialogResult = changeSchemeNameDialog.ShowDialog();
            if (dialogResult == null || dialogResult == false)
            {
                return;
            }
            if (_project.DoesSchemeNameAliasAlreadyExist(changeSchemeNameDialog.SchemeNameAlias))
            {
                ExtendedMessageBox.SafeShow(Utils.GetText("LogicDiagramNameInUseText"), Utils.GetText("LogicDiagramHeader"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Information);
                return;
            }
            // SchemeNameChangeAllowed is raised only while the alias is updated and is lowered
            // again before the project is marked changed.
            _project.CurrentCanvas!.SchemeNameChangeAllowed = true;
            Canvas.SchemaNameAlias = changeSchemeNameDialog.SchemeNameAlias;
            _project.UpdateSchemeNameAlias(Canvas);
            _project.ToolBoxItemStatusManager!.UpdateSchemeNameAlias(Canvas.SchemaName, 
                Canvas.SchemaNameAlias);
            Canvas.SchemeNameChangeAllowed = false;
            _project.HasUnsavedChanges = true;

            // Reselects the entry whose scheme name equals the new alias, if there is one.
            for (int i = 0; i < _schemaComboBox.Items.Count; i++)
            {
                if (((SchemeAndStatus)_schemaComboBox.Items[i]).SchemeName.Equals(
                    changeSchemeNameDialog.SchemeNameAlias))
                {
                    _schemaComboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// The project handler adds the new diagram at the end of the scheme list, so selecting the
        /// last index shows it; nothing changes when the handler returns null.
        /// </summary>
        private void CreateNewScheme()
        {
            var newCanvas = ProjectHandler.CreateNewScheme();
            if(newCanvas != null)
            {
                _canvasPresenter.Content = newCanvas;
                this.Focus();
                _schemaComboBox.SelectedIndex = _project.SchemesAndStatuses.Count - 1;
            }           
        }

        /// <summary>
        /// Makes the named diagram the project's current canvas and shows it. A null name or an
        /// unknown diagram leaves the current canvas unchanged; an unknown diagram is also logged.
        /// </summary>
        private void LoadCanvasBySchemeName(string? schemeName)
        {
            if (schemeName == null)
            {
                return;
            }
            var designerCanvas = _project.GetDesignerCanvas(schemeName);

            if (designerCanvas == null)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("LoadCanvasBySchemeName(): _canvas is null");
                return;
            }
            _project.CurrentCanvas = designerCanvas;

            LoadCanvas(designerCanvas);
        }

        /// <summary>
        /// Shows the canvas and its description, using the placeholder when the description is
        /// empty, then selects the matching combo box entry.
        /// </summary>
        private void LoadCanvas(DesignerCanvas designerCanvas)
        {
            if (designerCanvas == null)
            {
                return;
            }
            // Setting this text raises TextChanged, which does not mark the project changed
            // because the text equals the canvas's own description.
            _schemeDescriptionTextBox.Text = designerCanvas.SchemeDescription;
            if(_schemeDescriptionTextBox.Text.Equals(""))
            {
                _schemeDescriptionTextBox.Text = _enterDescriptionText;
            }

            _canvasPresenter.Content = designerCanvas;
            _lockUnlockToggleButton.IsChecked = designerCanvas.IsLocked;
            designerCanvas.NotificationEvent -= CanvasNotification;
            designerCanvas.NotificationEvent += CanvasNotification;

            // Selecting the entry may raise SelectionChanged and load the same canvas again;
            // selecting an item that is already selected raises nothing, so this does not repeat.
            foreach (SchemeAndStatus schemeAndStatus in _schemaComboBox.Items)
            {
                if (schemeAndStatus.SchemeName == designerCanvas.SchemaName)
                {
                    _schemaComboBox.SelectedItem = schemeAndStatus;
                    break;
                }
            }
        }

        

       
        /// <summary>
        /// Builds fault-search input for every diagram, pairing each canvas with its status mapping
        /// index, picks the entry for the shown canvas and passes both to the project handler while
        /// the canvas is detached from the presenter. Reattaching and reselecting are queued from a
        /// background task at render priority after the call returns.
        /// </summary>
        private void StartFaultSearchMode()
        {
            _canvasPresenter.Content = null;

            var faultSearchInData = Project.Instance.SchemesAndStatuses.Select(sc=> 
                new FaultSearchInData(sc.DesignerCanvas, sc.DesignerCanvas.BicSchemaStatusMappingIndex)).ToList();
            

            // SingleOrDefault yields null when the shown canvas is not among the schemes and
            // throws if it appears more than once.
            var faultSearchInDataChosen = faultSearchInData.SingleOrDefault(x => x.DesignerCanvas == Canvas);

            ProjectHandler.StartFaultSearchMode(faultSearchInDataChosen, faultSearchInData);

            Task.Factory.StartNew(() =>
            {
                Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    _canvasPresenter.Content = Canvas;
                    _schemaComboBox.SelectedIndex = _project.SchemesAndStatuses.Select((x, n)=> (x, n)).
                        FirstOrDefault(x=>x.x.SchemeName == Canvas.SchemaName).n;
                }));
            });
        }

        
        /// <summary>
        /// Lets the canvas fit its size to its content, then scrolls to the top-left corner.
        /// </summary>
        private void ResizeCanvas()
        {
            Canvas.AutoResizeCanvas();
            _canvasScrollViewer.ScrollToTop();
            _canvasScrollViewer.ScrollToLeftEnd();
        }

        /// <summary>
        /// On a background task, places each diagram's canvas in the hidden presenter one at a time
        /// and waits on the UI thread until it reports IsLoaded, so every canvas has been loaded
        /// once. During the pass the visible presenter is empty and its scroll bars are hidden; at
        /// the end the current canvas is shown again.
        /// </summary>
        private void SilentlyLoadCanvases()
        {
            List<SchemeAndStatus> schemesAndStatuses = _project.SchemesAndStatuses.ToList();
            Task.Factory.StartNew(() =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    _canvasPresenter.Content = null;
                    _canvasScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                    _canvasScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }));

                foreach (SchemeAndStatus schemeAndStatus in schemesAndStatuses)
                {
                    DesignerCanvas tmpCanvas = schemeAndStatus.DesignerCanvas!;
                    // BeginInvoke only queues the attach; the loop below then blocks this
                    // background task, not the UI thread, until WPF has loaded the canvas.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        _presenterToSilentlyLoadCanvas.Content = tmpCanvas;
                    }));

                    Boolean isloaded = false;
                    while (!isloaded)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            isloaded = tmpCanvas!.IsLoaded;
                            if (isloaded)
                            {
                                // Removing the loaded canvas from the hidden presenter lets the
                                // visible presenter show it later, since a WPF element can have
                                // only one parent.
                                _presenterToSilentlyLoadCanvas.Content = null;
                            }
                        }));
                    }
                }

                Dispatcher.Invoke(new Action(() =>
                {
                    // The current canvas is null for a project without diagrams, which leaves the
                    // presenter empty.
                    _canvasPresenter.Content = _project.CurrentCanvas;
                    _canvasScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                    _canvasScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }));
            });
        }

        /// <summary>
        /// Points _project at the shared project, binds the combo box and both description boxes to
        /// it, and subscribes to project changes, main window closing and description edits. The
        /// closing hook is skipped when no application or main window exists yet.
        /// </summary>
        private void Initialize()
        {
            //Register to the instance of current project
            _project = Project.Instance;
            _project.ProjectChanged += OnProjectChanged;

            _schemaComboBox.DataContext = _project;
            _projectDescription.DataContext = _project;
            _schemeDescriptionTextBox.DataContext = _project;

            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow != null)
                System.Windows.Application.Current.MainWindow.Closing += MainWindowClosing;

            _schemeDescriptionTextBox.TextChanged += SchemeDescriptionTextBoxTextChanged;
        }

        /// <summary>
        /// Refreshes both tab visibility bindings; when the Configurable tab becomes hidden, the
        /// Signals tab is selected so that the hidden tab does not stay active.
        /// </summary>
        private void OnProjectChanged(object o, EventArgs eventArgs)
        {
            OnPropertyChanged("ShouldShowInternalVariableTab");
            OnPropertyChanged("ShouldShowConfigurableItemsPanel");
            if (!ShouldShowConfigurableItemsPanel)
            {
                _preConTab.IsSelected = true;
            }
        }

        /// <summary>
        /// True only when the project configuration's language manager reports internal variable
        /// support; a missing configuration or manager counts as false.
        /// </summary>
        public bool ShouldShowInternalVariableTab => _project.ProjectConfiguration?.LanguageManager?.IsInternalVariableSupported == true;

        /// <summary>
        /// The Configurable tab is shown when either connected bodywork or dynamic extern CAN is
        /// supported; missing configuration counts as false.
        /// </summary>
        public bool ShouldShowConfigurableItemsPanel =>
            _project.ProjectConfiguration?.LanguageManager?.IsConnectedBodyworkSupported == true ||
            _project.ProjectConfiguration?.LanguageManager?.IsDynamicExternCanSupported == true;

        #region Drag-N-Drop updated.
        /// <summary>
        /// Offers a copy effect only for dropped files and refuses every other kind of data.
        /// </summary>
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            e.Effects = DragDropEffects.None;

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Only the first dropped file is opened as a project; the others are ignored.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Note that you can have more than one file.
                string[]? files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files != null && files.Any())
                { 
                    OpenProject(files[0]);
                }
            }
        }
        #endregion

        /// <summary>
        /// In fix-and-write mode with no program written yet, first offers to write it to the
        /// vehicle. Then, with unsaved changes, asks about saving: Undefined cancels closing, Ok
        /// saves and cancels closing if saving fails, and any other answer closes without saving.
        /// Ok on an empty project returns without saving and without closing the project.
        /// </summary>
        private void MainWindowClosing(object sender, CancelEventArgs e)
        {
            if (ModeHandler.Instance.Mode == Mode.ModeFixAndWrite &&
                ModeHandler.Instance.TaskExecutionResult == TaskExecutionResult.NoSpaDone &&
                new ExtendedMessageBox().Show(Utils.GetText("YouHaveNotWrittenTheProjecToTheEcuText"),
                    Utils.GetText("AreYouSureText"),
                    ExtendedMessageBoxButton.OkCancel, ExtendedMessageBoxImage.Warning) == ExtendedMessageBoxResult.OK)
            {
                // Null arguments are accepted because the write handler uses neither.
                FlashCommandBindingExecuted(null, null);
            }

            if (_project.HasUnsavedChanges)
            {
                var extendedMessageBox = new ExtendedMessageBox();

                // After a crash the question offers OK and Cancel; otherwise it offers Cancel and
                // No-save buttons.
                var extendedMessageBoxButton = RalsaviaManager.Instance.HasCrashed
                    ? ExtendedMessageBoxButton.OkCancel
                    : ExtendedMessageBoxButton.CancelNoSave;

                var result = extendedMessageBox.Show(Utils.GetText("SaveChangesToProjectBeforeClosingText"),
                     Utils.GetText("ClosingHeader"), extendedMessageBoxButton, ExtendedMessageBoxImage.Warning);
                if (result == ExtendedMessageBoxResult.Undefined)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == ExtendedMessageBoxResult.OK)
                {
                    // Save project
                    if (_project.IsEmpty)
                        return;

                    if (!ProjectHandler.SaveProjectWithOutQuestion())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            CloseProject();
        }

        /// <summary>
        /// Closes through the project handler without asking about unsaved changes;
        /// MainWindowClosing and the close command ask first.
        /// </summary>
        public void CloseProject()
        {
            ProjectHandler.CloseProject();
        }

        /// <summary>
        /// When the project handler creates a project, resets the description placeholder and
        /// selection and marks the new project unsaved; if creation does not go ahead, nothing
        /// changes here.
        /// </summary>
        private void CreateNewProject()
        {
            if (!ProjectHandler.CreateNewProject())
            {
                return;
            }
            ProjectCreated();
            _project.HasUnsavedChanges = true;
        }

        /// <summary>
        /// A project opened from a path starts with no unsaved changes.
        /// </summary>
        private void OpenProject(string filePath)
        {
            ProjectHandler.OpenProject(filePath);
            ProjectCreated();
            _project.HasUnsavedChanges = false;
        }

        /// <summary>
        /// Same as the path overload, but the project handler chooses the file.
        /// </summary>
        private void OpenProject()
        {
            ProjectHandler.OpenProject();
            ProjectCreated();
            _project.HasUnsavedChanges = false;
        }

        /// <summary>
        /// Unlike the open methods, it leaves HasUnsavedChanges alone and reports whether loading
        /// succeeded; an already deserialized project may be passed on to the project handler.
        /// </summary>
        public bool LoadProject(string filePath, ISProject? deserializedProject = null)
        {
            var loaded = ProjectHandler.LoadProject(filePath, deserializedProject);
            if (loaded)
                ProjectCreated();

            return loaded;
        }

        /// <summary>
        /// Marks the project as loaded from the vehicle before reading, then flags the read program
        /// as unsaved; returns false when reading fails, in which case the unsaved flag is not set.
        /// </summary>
        public bool LoadFromVehicle()
        {
            _project.IsLoadedFromVehicle = true;
            if (!ProjectHandler.LoadFromVehicle())
            {
                return false;
            }
            _project.HasUnsavedChanges = true;
            return true;
        }

        /// <summary>
        /// Shows the placeholder when the description box is empty and selects the first diagram,
        /// which loads it through SchemaComboBoxSelectionChanged.
        /// </summary>
        private void ProjectCreated()
        {
            if (_schemeDescriptionTextBox.Text.Equals(""))
            {
                _schemeDescriptionTextBox.Text = _enterDescriptionText;
            }
            _schemaComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Starts the session according to the mode handler's mode: both the edit and fix-and-write
        /// modes read the program from the vehicle, and modes not listed do nothing.
        /// </summary>
        public void ApplyMode()
        {
            switch (ModeHandler.Instance.Mode)
            {
                case Mode.EditBicProgram:
                case Mode.ModeFixAndWrite:
                    LoadFromVehicle();
                    break;
                case Mode.NewBicProject:
                    CreateNewProject();
                    break;
                case Mode.OpenBicProject:
                    OpenProject();
                    break;
            }
        }

        #region Commands
        /// <summary>
        /// Saving a diagram to the library, or saving signal definitions, needs an open project
        /// with at least one diagram.
        /// </summary>
        private void SaveFunctionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && _project.SchemesAndStatuses.Count > 0;
        }

        private void SaveFunctionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The diagram is saved under the library view model's root path.
            ProjectHandler.SaveLogicDiagram(LibraryViewModel.LibraryRootPath);
        }

        private void SaveSignalDefinitionsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && _project.SchemesAndStatuses.Count > 0;
        }

        private void SaveSignalDefinitionsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.SaveSignalDefinitions();
        }

        private void MergeProjectWithFunctionCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        /// <summary>
        /// Merging a library diagram into the project goes through the merge handler.
        /// </summary>
        private void MergeProjectWithFunctionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MergeHandler.MergeProjectWithLogicDiagram(ProjectHandler);
        }

        private void RecentFilesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Parameters other than a RecentFile are ignored.
        /// </summary>
        private void RecentFilesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is RecentFile recentFile)
            {
                OpenProject(recentFile.FullFilePath);
            }
        }

        private void UserManualCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void UserManualExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Utils.OpenDocument("RALSAVIAUsermanual.pdf");
        }

        private void ReleaseNotesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void ReleaseNotesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Utils.OpenDocument("RALSAVIAReleasenotes.pdf");
        }

        private void EditSettingsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// After the modal settings dialog closes, every connection and item on the current canvas
        /// updates its layout and is refreshed, so changed settings show at once. Without a canvas,
        /// nothing else happens.
        /// </summary>
        private void EditSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var settingsWindow = new SettingsWindow { Owner = System.Windows.Application.Current.MainWindow };
            settingsWindow.ShowDialog();

            if (CurrentProject?.CurrentCanvas == null) return;

            foreach (Connection connection in CurrentProject.CurrentCanvas.GetAllConnections())
            {
                connection.UpdateLayout();
            }

            foreach (UIItem uiItem in CurrentProject.CurrentCanvas.GetAllUIItems())
            {
                var element = (UIElement)uiItem;
                element.UpdateLayout();
                Utility.Refresh(element);
            }
        }

        private void AutoResizeSchemaCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && Canvas != null;
        }

        private void AutoResizeSchemaExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ResizeCanvas();
        }

        private void LockUnlockSchemaCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.SchemesAndStatuses.Count > 0 && Canvas != null;
        }

        private void OpenProjectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void OpenProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            OpenProject();
        }

        /// <summary>
        /// New projects are refused when the application was started online.
        /// </summary>
        private void NewProjectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !ProjectHandler.RalsaviaManager.IsStartedOnline;
        }

        private void NewProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CreateNewProject();
            ProjectCreated();
        }

        private void GenerateStringCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        private void GenerateStringExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.GenerateAndCopyBicProgram();
        }

        private void GenerateStringAndFidsExecute(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.GenerateAndCopyBicStringAndFids();
        }

        private void ReadStringCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// After reading a program string, the first diagram is selected.
        /// </summary>
        private void ReadStringExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.ReadBicProgram();
            _schemaComboBox.SelectedIndex = 0;
        }

        private void HideAliasesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        /// <summary>
        /// The toolbar toggle passes its IsChecked value, true or false, as the parameter.
        /// </summary>
        private void HideAliasesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var hide = (bool)e.Parameter;
            ProjectHandler.HideAliases(hide);
        }

        /// <summary>
        /// Copy and cut ask the canvas whether its selection can be copied or cut.
        /// </summary>
        private void CopyCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && CurrentProject.CurrentCanvas != null &&
                           CurrentProject.CurrentCanvas.IsCopyPossible();
        }

        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentProject.CurrentCanvas!.CopySelectedItemsToClipboard();
        }

        private void CutCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && CurrentProject.CurrentCanvas != null &&
                           CurrentProject.CurrentCanvas.IsCutPossible();
        }

        private void CutExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentProject.CurrentCanvas!.CutSelectedItemsToClipboard();
        }

        /// <summary>
        /// Paste needs an item on the application's internal clipboard and a canvas that accepts
        /// it.
        /// </summary>
        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && InternalClipboard.Instance.HasItem &&
                           CurrentProject.CurrentCanvas != null && CurrentProject.CurrentCanvas.IsPastePossible();
        }

        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CurrentProject.CurrentCanvas!.PasteItemsFromClipboard();
        }

        private void FindCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        /// <summary>
        /// The description expander's IsExpanded is two-way bound to this setting, so setting it
        /// opens the panel; then the search tab is selected and its input is focused.
        /// </summary>
        private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Properties.Settings.Default.DescriptionViewExpanded = true;
            _searchTab.IsSelected = true;
            SearchViewModel.SetSearchFocus();
        }

        /// <summary>
        /// Adding text is refused on a locked canvas.
        /// </summary>
        private void AddTextCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && Canvas != null && !_project.CurrentCanvas!.IsLocked;
        }

        private void AddTextExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.AddTextOnCanvas(true);
        }

        /// <summary>
        /// Selected bubbles up from the item that was selected, so OriginalSource is that item; a
        /// data context that is not a ToolBoxItem is passed on as null.
        /// </summary>
        private void TreeViewItemSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TreeViewItem treeViewItem)
            {
                treeViewItem.BringIntoView();
                ToolBoxItemInformationViewModel.ShowDescription(treeViewItem.DataContext as ToolBoxItem, false);
            }
        }

        /// <summary>
        /// After a left click over the canvas, shows the description of the item under the mouse,
        /// using the inner item of a function object when one is under the mouse. A click on empty
        /// canvas leaves the description cleared. A click on a library item's text shows the
        /// selected library item's name and description instead.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (Canvas != null && Canvas.IsMouseOver)
            {
                ToolBoxItemInformationViewModel.ShowDescription(null, false);
                UIItem? item = Canvas.GetItemThatHasMouseOver();
                if (item is UIFunctionObject functionObject)
                {
                    UIItem? innerItem = functionObject.DesignerCanvas.GetItemThatHasMouseOver();
                    if (innerItem != null)
                    {
                        item = innerItem;
                    }
                }

                if (item != null)
                {
                    ToolBoxItemInformationViewModel.ShowDescription(item.ToolBoxItem, false);
                }
            }

            if (e.OriginalSource.GetType() == typeof(TextBlock))
            {
                var textBlock = e.OriginalSource as TextBlock;
                if (textBlock != null && textBlock.Name == "LibraryItemText" && LibraryViewModel.SelectedItem != null)
                {
                    ToolBoxItemInformationViewModel.Clear();
                    ToolBoxItemInformationViewModel.ShowDiagramDescription(LibraryViewModel.SelectedItem.PresentationText,
                        LibraryViewModel.SelectedItem.Description);
                }
            }
        }

        private void ExpandCategoryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Accepts a hierarchical category, or an expansion unit execution view model whose own
        /// flag is set before its category structure is expanded; any other parameter is ignored.
        /// </summary>
        private void ExpandCategoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is HierArchicalCategory hierArchicalCategory)
            {
                ExpandCollapseCategories(hierArchicalCategory, true);
                return;
            }

            if (e.Parameter is ExpansionUnitExecutionViewModel executionViewModel)
            {
                executionViewModel.IsExpanded = true;
                ExpandCollapseCategories(executionViewModel.CategoryStructure as HierArchicalCategory, true);
            }
        }

        private void CollapseCategoryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CollapseCategoryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is HierArchicalCategory hierArchicalCategory)
            {
                ExpandCollapseCategories(hierArchicalCategory, false);
                return;
            }

            if (e.Parameter is ExpansionUnitExecutionViewModel executionViewModel)
            {
                executionViewModel.IsExpanded = false;
                ExpandCollapseCategories(executionViewModel.CategoryStructure as HierArchicalCategory, false);
            }
        }

        /// <summary>
        /// Merging projects and creating diagrams are refused for read-only projects.
        /// </summary>
        private void MergeProjectCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && !_project.IsProjectReadOnly;
        }

        private void MergeProjectExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MergeHandler.MergeProjects();
        }

        private void NewCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && !_project.IsProjectReadOnly;
        }

        private void NewCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CreateNewScheme();
        }

        /// <summary>
        /// Deleting a diagram needs a shown canvas that is not locked.
        /// </summary>
        private void DeleteSchemaCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.SchemesAndStatuses.Count > 0 && CurrentProject.CurrentCanvas != null &&
                           !CurrentProject.CurrentCanvas.IsLocked;
        }

        private void DeleteSchemaCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteButtonClick();
        }

        /// <summary>
        /// Save is enabled only with unsaved changes; Save As is enabled for any open project.
        /// </summary>
        private void SaveCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.HasUnsavedChanges && _project.ProjectExists;
        }

        private void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.SaveProjectWithOutQuestion();
        }

        private void SaveAsCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        private void SaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.SaveProjectAs();
        }

        /// <summary>
        /// Saving as zbic is offered only in R&amp;D mode.
        /// </summary>
        private void SaveAsZbicCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Ixrano.RALSAVIA.Infrastructure.Configuration.ConfigurationManager.Configuration.RDMode &&
                           _project.ProjectExists;
        }

        /// <summary>
        /// Verifies the program and stops with an error message if it is invalid. Otherwise it
        /// compiles the program and stores the compiled identifier on the project before
        /// SerializeProject is called, then writes the serialized project and the compiled program
        /// into the chosen file. Choosing no path stops after compiling; file handler errors are
        /// logged and reported.
        /// </summary>
        private void SaveAsZbicExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!Project.Instance.LanguageManager.VerifyBic())
            {
                new ExtendedMessageBox().Show(Utils.GetText("SaveZbicInvalidLogicDiagramMessage"),
                    Utils.GetText("SaveZbicTitle"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
                return;
            }

            IBicProgram bicProgram = Project.Instance.LanguageManager.CompileBic(false, 0u);
            Project.Instance.UniqueIdentifierForCompiledProject = bicProgram.ProgramIdentifier.ToString();

            string? zbicPath = ProjectHandler.GetZbicPath();
            if (zbicPath == null)
            {
                return;
            }

            try
            {
                ZbicFileHandler.WriteZbic(zbicPath, Project.Instance.SerializeProject(), bicProgram.CompleteBicProgram);
            }
            catch (FileHandlerException exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Could not save zbic file to " + zbicPath +
                    ". Error message: " + Utils.GetCompleteExceptionInfo(exception));
                new ExtendedMessageBox().Show(Utils.GetText("SaveZbicErrorMessage"),
                    Utils.GetText("SaveZbicTitle"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Undo and redo need history on the canvas and are refused on a locked canvas.
        /// </summary>
        private void UndoCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Canvas != null && Canvas.HasUndoHistory && !Canvas.IsLocked;
        }

        private void UndoCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.Undo();
        }

        private void RedoCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Canvas != null && Canvas.HasRedoHistory && !Canvas.IsLocked;
        }

        private void RedoCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.Redo();
        }

        private void DeleteSelectedItemCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting the selection needs selected items or texts on an unlocked canvas.
            e.CanExecute = Canvas != null && (Canvas.HasSelectedItems || Canvas.HasSelectedTexts) && !Canvas.IsLocked;
        }

        private void DeleteSelectedItemCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // false deletes only the selection; the delete-all command calls the same method with
            // true.
            Canvas?.DeleteSelectedItems(false);
        }

        private void DeleteConnectionCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Deleting a connection needs a selected connection on the canvas.
            e.CanExecute = Canvas != null && Canvas.HasSelectedConnection;
        }

        private void DeleteConnectionCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.DeleteConnection(false);
        }

        private void DeleteAllItemsCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both delete-all commands need an unlocked canvas that has items, custom texts or
            // item group borders.
            e.CanExecute = Canvas != null && (Canvas.HasItems || Canvas.HasCustomTexts || Canvas.HasItemGroupBorders) &&
                           _project.ProjectExists && !Canvas.IsLocked;
        }

        private void DeleteAllItemsCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.DeleteSelectedItems(true);
        }

        private void DeleteAllConnectionsCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Canvas != null && (Canvas.HasItems || Canvas.HasCustomTexts || Canvas.HasItemGroupBorders) &&
                           _project.ProjectExists && !Canvas.IsLocked;
        }

        private void DeleteAllConnectionsCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.DeleteConnection(true);
        }

        /// <summary>
        /// Zoom commands need only one diagram in the project; their Executed handlers do nothing
        /// when no canvas is shown.
        /// </summary>
        private void ZoomInCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.SchemesAndStatuses.Count > 0;
        }

        private void ZoomInCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.ZoomIn();
        }

        private void ZoomOutCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.SchemesAndStatuses.Count > 0;
        }

        private void ZoomOutCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.ZoomOut();
        }

        private void ActualSizeCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.SchemesAndStatuses.Count > 0;
        }

        private void ActualSizeCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Canvas?.SetCanvasToOriginalSize();
        }

        /// <summary>
        /// Adding an expansion unit is refused for demo-mode vehicles and read-only projects.
        /// </summary>
        private void AddExpansionCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var isDemoModeVehicle = ProjectHandler.IsDemoModeVehicle;
            e.CanExecute = _project.ProjectExists && !_project.IsProjectReadOnly && !isDemoModeVehicle;
        }

        private void AddExpansionCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectHandler.AddExpansionUnit();
        }

        /// <summary>
        /// Writing to the vehicle needs an online start and a vehicle not in demo mode.
        /// </summary>
        private void FlashCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var isDemoModeVehicle = ProjectHandler.IsDemoModeVehicle;
            e.CanExecute = _project.ProjectExists && RalsaviaManager.IsStartedOnline && !isDemoModeVehicle;
        }

        private void FlashCommandBindingExecuted(object? sender, ExecutedRoutedEventArgs? e)
        {
            ProjectHandler.WriteBicProgramHandler.WriteBicProgramToEcu();
        }

        private void PrintCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        private void PrintCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PrintButtonClick();
        }

        /// <summary>
        /// Runs a full project validation each time WPF queries it, so the current schema's error
        /// state is fresh; it relies on CurrentCanvas being set whenever CurrentSchema is.
        /// </summary>
        private void TruthTableCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_project.CurrentSchema == null || !_project.CurrentCanvas!.HasItems)
            {
                e.CanExecute = false;
                return;
            }

            _project.ValidateProject();
            e.CanExecute = !_project.CurrentSchema.HasErrors;
        }

        private void TruthTableCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            TruthTableMenuItemClick();
        }

        /// <summary>
        /// Requires every diagram, not just the current one, to be free of errors, using their
        /// current error state without validating first.
        /// </summary>
        private void SimulateCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_project.CurrentSchema == null || !_project.CurrentCanvas!.HasItems)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = _project.SchemesAndStatuses.All(x => !x.HasErrors);
        }

        private void SimulateCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            PerformSimulation();
        }

        /// <summary>
        /// Diagnosis needs an error-free current schema, an online start and a project in sync with
        /// the vehicle.
        /// </summary>
        private void DiagnoseCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_project.CurrentSchema == null || !_project.CurrentCanvas!.HasItems)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = !_project.CurrentSchema.HasErrors && RalsaviaManager.IsStartedOnline &&
                           _project.IsInSyncWithVehicle == IsInSyncWithVehicle.Yes;
        }

        private void DiagnoseCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            StartFaultSearchMode();
        }

        private void CloseProjectCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists;
        }

        /// <summary>
        /// Closes only when the project handler's save prompt returns true; otherwise the project
        /// stays open.
        /// </summary>
        private void CloseProjectCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ProjectHandler.SaveProjectChanges())
            {
                return;
            }
            CloseProject();
        }

        private void ReadBciCommandBindingCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = RalsaviaManager.IsStartedOnline;
        }

        /// <summary>
        /// The result of LoadFromVehicle is not used here.
        /// </summary>
        private void ReadBciCommandBindingExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            LoadFromVehicle();
        }

        private void ImportSignalConfigurationCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _project.ProjectExists && Canvas != null && !_project.CurrentCanvas!.IsLocked;
        }

        /// <summary>
        /// After importing, the Configurable tab is selected when the project shows it.
        /// </summary>
        private void ImportSignalConfigurationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SignalConfigurationView.ImportSignalConfigurationFromFile();
            if (ShouldShowConfigurableItemsPanel)
            {
                ConfigurableTab.IsSelected = true;
            }
        }

        /// <summary>
        /// Sets the flag on the category and, recursively, on every hierarchical subcategory; other
        /// category types end the descent, and a null category does nothing.
        /// </summary>
        private void ExpandCollapseCategories(HierArchicalCategory? hierArchicalCategory, bool expand)
        {
            if (hierArchicalCategory == null) return;

            hierArchicalCategory.IsExpanded = expand;

            foreach (var item in hierArchicalCategory.Categories)
            {
                if (item is HierArchicalCategory itemHCategory)
                {
                    itemHCategory.IsExpanded = expand;
                    ExpandCollapseCategories(item as HierArchicalCategory, expand);
                }
            }
        }

        /// <summary>
        /// Both add-text handlers do nothing on a locked canvas; the toolbar button passes true and
        /// the context menu passes false to AddTextOnCanvas.
        /// </summary>
        private void AddUserTextButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (_project.CurrentCanvas.IsLocked)
                return;
            Canvas?.AddTextOnCanvas(true);
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            if (_project.CurrentCanvas.IsLocked)
                return;
            Canvas?.AddTextOnCanvas(false);
        }

        /// <summary>
        /// Brings the Configurable tab forward after signal definitions are merged, when the
        /// project shows that tab.
        /// </summary>
        private void OnSignalDefinitionMerged()
        {
            if (ShouldShowConfigurableItemsPanel)
            {
                ConfigurableTab.IsSelected = true;
            }
        }
        #endregion
        #endregion
    }
}
