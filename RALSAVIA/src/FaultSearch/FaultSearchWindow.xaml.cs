/*
 * Runs a fault search over a set of schematic canvases and shows one at a time in the scroll
 * viewer. Construction snapshots every canvas and wires up a worker, a chart handler and a schema
 * status source, then selects the starting entry. In output mode it also computes alternative sets
 * of item ids that would activate the chosen output, and marks one set on the canvas. Selecting
 * another entry ends the running search, swaps the canvas into the viewer, reruns placement and
 * reloads the worker, while status events update each entry's enabled flag and freeze frame data.
 * Closing resets inputs, disposes status and chart handling, and restores every canvas from its
 * snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.Resource;
using Ixrano.Taldanex.LogFramework;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;
using Ralsavia.Model.Workspaces.Simulation;
using Ralsavia.Model.Schematics.Simulation;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
    public partial class FaultSearchWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Mirrors the selected entry's SchemaStatus and defaults to true; LoadFaultSearch and
        /// OnSchemaStatusChanged are the only shown writers.
        /// </summary>
        public static readonly DependencyProperty IsSchemaEnabledProperty = DependencyProperty.Register(
            "IsSchemaEnabled", typeof (bool), typeof (FaultSearchWindow), new PropertyMetadata(true));

        private ICommand _problemSolvedCommand;
        private SchemaStatus _schemaStatus;
        private FaultSearchWorker _faultSearchWorker;
        /// <summary>
        /// Holds one snapshot per canvas, taken before selection runs placement or marks
        /// recommendations, so WindowClosing can undo both; a canvas shared by two entries makes
        /// Dictionary.Add throw into Initialize's catch block.
        /// </summary>
        private Dictionary<DesignerCanvas, Logic.Snapshot.CanvasSnapshot> _canvasSnapshots;
        private FaultSearchInData _selectedFaultSearchInData;
        private DesignerCanvas _designerCanvas;
        private ObservableCollection<FaultSearchInData> _faultSearchInDatas;
        private GridLength _schemeViewWidth;
        /// <summary>
        /// Pointer position of the previous drag step relative to the scroll viewer; while it is
        /// null, MouseMove scrolls nothing.
        /// </summary>
        private Point? _lastDragPoint;
        private bool _systemStatus;
        /// <summary>
        /// Each inner collection is one alternative set of item unique ids, and
        /// _currentRecommendationIndex picks the set that is marked; CalculateSolutions is the only
        /// writer.
        /// </summary>
        private IReadOnlyList<IReadOnlyCollection<Guid>> _recommendations;
        private int _currentRecommendationIndex;
        /// <summary>
        /// Becomes true only after CalculateSolutions succeeds, and guards every read of
        /// _recommendations in ShowRecommendations and MoreThanOneRecommendation.
        /// </summary>
        private bool _recommendationExists;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Commands

        /// <summary>
        /// Binds Ctrl+1 on the window itself, so the gesture reaches the handlers wherever focus
        /// sits inside the window.
        /// </summary>
        private void SetupCommands()
        {
            CommandBinding autoResizeCommandBinding = new CommandBinding(AutoResizeCommand);
            autoResizeCommandBinding.Executed += AutoResizeCommandExecuted;
            autoResizeCommandBinding.CanExecute += AutoResizeCommandCanExecute;
            CommandBindings.Add(autoResizeCommandBinding);
        }

        /// <summary>
        /// Ctrl+1 is enabled only while a project exists.
        /// </summary>
        private void AutoResizeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Logic.Project.Instance.ProjectExists;
        }

        private void AutoResizeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ResizeCanvas();
        }

        /// <summary>
        /// Changes the size of current canvas according to size of its items.
        /// </summary>
        private void ResizeCanvas()
        {
            if (DesignerCanvas == null) return;
            DesignerCanvas.AutoResizeCanvas();
        }

        /// <summary>
        /// Represents the Ctrl+1 command that resizes the schematic canvas.
        /// </summary>
        public static RoutedCommand AutoResizeCommand { get; } = new RoutedUICommand("AutoResizeCommand", "AutoResizeCommand", typeof(FunctionObjectWindow),
            new InputGestureCollection() { new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1") });

        #endregion

        #region Constructors

        /// <summary>
        /// Calls no Initialize, so no worker, status source, snapshots or DataContext exist; only
        /// this constructor assigns SchemeViewWidth.
        /// </summary>
        public FaultSearchWindow()
        {
            InitializeComponent();
            SchemeViewWidth = new GridLength(200);
        }

        public FaultSearchWindow(FaultSearchInData currentFaultSearchInData, IEnumerable<FaultSearchInData> faultSearchInDatas)
        {
            InitializeComponent();
            Initialize(currentFaultSearchInData, faultSearchInDatas);
        }

        /// <summary>
        /// Starts as not successful; only ProblemSolved or a close with the trigger output already
        /// active changes it to TaskExecuted. The list is passed on as
        /// IEnumerable&lt;FaultSearchInData&gt; through covariance.
        /// </summary>
        public FaultSearchWindow(FaultSearchFromOutputInData currentFaultSearchInData, IEnumerable<FaultSearchFromOutputInData> faultSearchFromOutputInDatas)
        {
            InitializeComponent();

            TaskExecutionResult = TaskExecutionResult.FaultSearchNotSuccessfull;
            Initialize(currentFaultSearchInData, faultSearchFromOutputInDatas);
        }

        /// <summary>
        /// Flags the items of every canvas that has a snapshot, so switching entries keeps them consistent.
        /// Initialize passes true and WindowClosing passes false.
        /// </summary>
        private void FaultSearchMode(bool active)
        {

            if (_designerCanvas == null)
                return;

            foreach (var item in _canvasSnapshots.Keys.SelectMany(c => c.GetAllUIItems()))
            {
                item.ConnectedFaultSearchMode = active;
                
            }
        }

        /// <summary>
        /// Order matters here. Snapshots are taken before the SelectedFaultSearchInData setter
        /// touches the canvas. The worker and ChartWindowHandler must exist before that setter,
        /// because it calls EndFaultSearch on both. FaultSearchMode needs the canvas the setter
        /// assigns. Any exception is logged and the window is left without an owner.
        /// </summary>
        private void Initialize(FaultSearchInData currentFaultSearchInData, IEnumerable<FaultSearchInData> faultSearchInDatas)
        {
          
            try
            {
                var activeWindow = Utils.ActiveWindow();
                if (activeWindow != null)
                {
                    Owner = activeWindow;
                }
                else
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    Owner = null;
                }
                DataContext = this;
                // During construction the window is not loaded yet, so
                // RunFaultSearchPlacementAlgorithm returns early; this handler reruns placement
                // once loading finishes.
                Loaded += FaultSearchWindowLoaded;
                
                SetupCommands();

                _canvasSnapshots = new Dictionary<DesignerCanvas, Logic.Snapshot.CanvasSnapshot>();

                // When the list is null, _faultSearchInDatas stays null and the Select call that
                // builds _schemaStatus throws into the catch block.
                if (faultSearchInDatas != null)
                {
                    _faultSearchInDatas = new ObservableCollection<FaultSearchInData>();
                    foreach (var data in faultSearchInDatas)
                    {
                        _faultSearchInDatas.Add(data);
                    }

                    // Entries without a canvas get no snapshot, so nothing is restored for them on
                    // close.
                    foreach (var data in _faultSearchInDatas)
                    {
                        if(data.DesignerCanvas != null)
                            _canvasSnapshots.Add(data.DesignerCanvas, data.DesignerCanvas.TakeSnapshot());
                    }
                }             

                ToolBoxItemInformationViewModel = new ToolBoxItemInformationViewModel();
                SchemeInformationViewModel = new SchemeInformationViewModel();
                SchemeInformationViewModel.FaultSearchWindow = this;
                Project = Logic.Project.Instance;
                ProjectHandler = ProjectHandler.Instance;
                _faultSearchWorker = new FaultSearchWorker();
                // The worker can call back into CreateRecommendations, which marks or clears
                // recommendations depending on TriggerOutputActivated.
                _faultSearchWorker.CreateRecommendations += CreateRecommendations;
                ChartWindowHandler = new ChartWindowHandler();
                ChartWindowHandler.StartTimer(200);
                // Assigning through the property rather than the field runs the full selection
                // sequence: end search, swap canvas, placement, load.
                SelectedFaultSearchInData = currentFaultSearchInData;
                // The status source watches the Index of every entry, not only the selected one.
                _schemaStatus = new SchemaStatus(Manager.Instance.DiagnosticCommunicationDispatcher, 
                                                 FaultSearchInDatas.Select(x=>x.Index).ToArray());
                _schemaStatus.OnSchemaStatusChanged += OnSchemaStatusChanged;
                _schemaStatus.OnFreezeFrameAvailable += OnFreezeFrameAvailable;
                _schemaStatus.OnFreezeFrameMismatch += OnFreezeFrameMismatch;
                FaultSearchScrollViewer.PreviewMouseDown += FaultSearchScrollViewer_MouseButtonDown;
                FaultSearchScrollViewer.PreviewMouseUp += FaultScrollViewer_MouseButtonUp;
                FaultSearchScrollViewer.MouseUp += FaultScrollViewer_MouseButtonUp;
                FaultSearchScrollViewer.MouseMove += FaultScrollViewer_MouseMove;
                Logic.Project.Instance.ChangeDiagnoseSchemeEvent += LoadCanvasBySchemeName;
                FaultSearchMode(true);
                _recommendationExists = false;
                _currentRecommendationIndex = 0;
                // Solutions are computed only in FaultSearchWithOutput mode; otherwise
                // _recommendationExists stays false and ShowRecommendations marks nothing.
                if (ProblemSolvingFromOutput)
                {
                    CalculateSolutions();
                }
                // Runs after CalculateSolutions, so the first set (index 0) is marked as soon as
                // the window opens.
                CreateRecommendations();
            }
            catch (Exception exc)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Failed to initialize log handler: " +
                                                                        exc.GetCompleteExceptionInfo());
                Owner = null;
            }
        }

        /// <summary>
        /// While the trigger output is not yet activated, the current set is shown; once the worker
        /// reports it activated, every mark on the canvas is cleared.
        /// </summary>
        public void CreateRecommendations()
        {
            if (!ProblemSolvedCanExecute())
            {
                ShowRecommendations();
            }
            else 
            {
                RemoveRecommendations();
            }
        }

        /// <summary>
        /// Finds the live-simulation node whose UniqueId matches the selected output's language
        /// item and asks the searcher for alternative sets. Outside output mode OutputToTriggerOn
        /// is null and the LanguageItem read throws; a matching node that is not a DigitalOutput
        /// makes the cast throw. Either way the catch block sets _recommendationExists to false.
        /// </summary>
        private void CalculateSolutions()
        {
            try
            {
                var recomenndationSearcher = new RecommendationsSearcher(Project.LanguageManager, _faultSearchWorker.LiveSimulation.Simulator.Workspace.UnitSystem);
                var output = OutputToTriggerOn.LanguageItem;
                DigitalOutput hwProvidedOutput = (DigitalOutput)_faultSearchWorker.LiveSimulation.Schema.Nodes
                                .FirstOrDefault(n => n.UniqueId == output.UniqueId);
                _recommendations = recomenndationSearcher.GetRecommendationsToActivateOutput(hwProvidedOutput);
                _recommendationExists = true;
            }
            catch (Exception exc)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Failed to calculate solutions: " +
                                                                        exc.GetCompleteExceptionInfo());
                _recommendationExists = false;
            }
        }

        /// <summary>
        /// Clears marks on the current canvas only.
        /// </summary>
        private void RemoveRecommendations()
        {
            foreach (var item in _designerCanvas.GetAllUIItems())
            {                
                    item.Recommended = false;               
            }
        }

        /// <summary>
        /// All marks are cleared first, so switching sets never leaves items of the previous set
        /// marked; ids of the chosen set that have no item on this canvas are skipped by
        /// PostRecommendationOnUIItem.
        /// </summary>
        private void ShowRecommendations()
        {
            if (_recommendationExists)
            {
                foreach (var item in _designerCanvas.GetAllUIItems())
                {
                    item.Recommended = false;
                }
                foreach (var id in _recommendations[_currentRecommendationIndex])
                {
                    PostRecommendationOnUIItem(id);                    
                }
            }
        }

        /// <summary>
        /// Marks only the first item whose language item id matches; the Any check keeps
        /// FirstOrDefault from returning null, at the cost of scanning the items twice.
        /// </summary>
        private void PostRecommendationOnUIItem(Guid id){
            if (_designerCanvas.GetAllUIItems().Any(i => i.LanguageItem.UniqueId.Equals(id)))
            {
                _designerCanvas.GetAllUIItems().FirstOrDefault(i => i.LanguageItem.UniqueId.Equals(id)).Recommended = true;
            }
            
        }

        /// <summary>
        /// True only when output-mode solutions were found and there are at least two sets; the
        /// previous and next buttons bind their visibility to it.
        /// </summary>
        public bool MoreThanOneRecommendation {
            get
            {
                return _recommendationExists && _recommendations.Count > 1;
            }
        }

        /// <summary>
        /// Wraps forward: with 3 sets, index 2 becomes 3, which is reset to 0.
        /// </summary>
        private void ShowNextSolution(object sender, RoutedEventArgs e)
        {
            _currentRecommendationIndex++;
            if (_currentRecommendationIndex >= _recommendations.Count)
            {
                _currentRecommendationIndex = 0;
            }                      
            ShowRecommendations();
        }

        /// <summary>
        /// Wraps backward: with 3 sets, index 0 becomes -1, which is set to 2.
        /// </summary>
        private void ShowPreviousSolution(object sender, RoutedEventArgs e)
        {
            _currentRecommendationIndex--;
            if (_currentRecommendationIndex < 0)
            {
                _currentRecommendationIndex = _recommendations.Count - 1;
            }
            ShowRecommendations();
        }
        #endregion

        #region Properties

        public ProjectHandler ProjectHandler { get; private set; }
        public Ixrano.RALSAVIA.Logic.Project Project { get; set; }
        public TaskExecutionResult TaskExecutionResult { get; private set; }
        public ToolBoxItemInformationViewModel ToolBoxItemInformationViewModel { get; private set; }
        public SchemeInformationViewModel SchemeInformationViewModel { get; private set; }

        /// <summary>
        /// Reads the global mode on every call; Initialize uses it to decide whether solutions are
        /// computed.
        /// </summary>
        public bool ProblemSolvingFromOutput
        {
            get { return ModeHandler.Instance.Mode == Mode.FaultSearchWithOutput; }
        }

        private ChartWindowHandler ChartWindowHandler { get; set; }

        /// <summary>
        /// OnSchemaStatusChanged sets it to true only when every entry's SchemaStatus is true;
        /// setting it raises no PropertyChanged.
        /// </summary>
        public bool SystemStatus
        {
            get { return _systemStatus; }
            set { _systemStatus = value; }
        }
        
        public GridLength SchemeViewWidth
        {
            get
            {
                return _schemeViewWidth;
            }

            set
            {
                _schemeViewWidth = value;
                OnPropertyChanged("SchemeViewWidth");
            }
        }        
        #endregion
        public ObservableCollection<FaultSearchInData> FaultSearchInDatas
        {
            get { return _faultSearchInDatas; }
            set
            {
                _faultSearchInDatas = value;
                OnPropertyChanged("FaultSearchInDatas");
            }
        }

        /// <summary>
        /// Ends the previous search before anything else, which needs ChartWindowHandler and the
        /// worker to exist. For a non-null entry it shows that entry's canvas, makes it the
        /// project's current canvas, runs placement and reloads the worker. A null entry leaves the
        /// old canvas in the viewer and DesignerCanvas unchanged.
        /// </summary>
        public FaultSearchInData SelectedFaultSearchInData
        {
            get
            {
                return _selectedFaultSearchInData;
            }

            set
            {
                _selectedFaultSearchInData = value;
                EndFaultSearch();
                if (_selectedFaultSearchInData != null)
                {
                    DesignerCanvas = _selectedFaultSearchInData.DesignerCanvas;
                    FaultSearchScrollViewer.Content = DesignerCanvas;
                    Logic.Project.Instance.CurrentCanvas = _selectedFaultSearchInData.DesignerCanvas;
                    RunFaultSearchPlacementAlgorithm(DesignerCanvas);
                    LoadFaultSearch();
                }
                OnPropertyChanged("SelectedFaultSearchInData");
            }
        }

        /// <summary>
        /// Handles the project's scheme-change event: it looks up the canvas by name and selects
        /// the entry whose Index equals the canvas's BicSchemaStatusMappingIndex. No matching entry
        /// selects null; two matches make SingleOrDefault throw InvalidOperationException.
        /// </summary>
        private void LoadCanvasBySchemeName(string schemeName)
        {
            if (schemeName == null)
                return;

            DesignerCanvas canvas = Logic.Project.Instance.GetDesignerCanvas(schemeName);

            if (canvas == null)
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("LoadCanvasBySchemeName(): _canvas is null");
                return;
            }

            var lastSelected = FaultSearchInDatas.SingleOrDefault(x => x.Index == canvas.BicSchemaStatusMappingIndex);
            SelectedFaultSearchInData = lastSelected;
            
        }

        /// <summary>
        /// Before the window is loaded this does nothing, and FaultSearchWindowLoaded repeats the
        /// call. The null check uses the argument while placement runs on DesignerCanvas; every
        /// shown caller passes DesignerCanvas.
        /// </summary>
        public void RunFaultSearchPlacementAlgorithm(DesignerCanvas designerCanvas)
        {
            if (designerCanvas == null || !IsLoaded)
                return;
            var alg = new Logic.ItemPlacementAlgorithms.FaultSearchPlacementAlgorithm();
            DesignerCanvas.PlaceItems(alg);
        }

        public DesignerCanvas DesignerCanvas
        {
            get
            {
                return _designerCanvas;
            }

            set
            {
                _designerCanvas = value;
                OnPropertyChanged("DesignerCanvas");
            }
        }

        /// <summary>
        /// Non-null only when the selected entry is a FaultSearchFromOutputInData, which is the
        /// case in the output-driven constructor.
        /// </summary>
        public UIOutput OutputToTriggerOn
        {
            get
            {
                var faultSearchFromOutputInData = SelectedFaultSearchInData as FaultSearchFromOutputInData;
                if (faultSearchFromOutputInData != null)
                {
                    return faultSearchFromOutputInData.UIOutput;
                }
                return null;
            }
        }

        public bool IsSchemaEnabled
        {
            get
            {
                return (bool)GetValue(IsSchemaEnabledProperty);
            }
            set
            {
                SetValue(IsSchemaEnabledProperty, value);
            }
        }        

        #region Events

        /// <summary>
        /// A left-button release over the canvas clears the description, then shows the clicked
        /// item's description. For a function object it looks one level into its nested canvas and
        /// prefers the child item under the mouse; a click on empty canvas leaves the panel
        /// cleared.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (DesignerCanvas == null)
                return;

            if (!DesignerCanvas.IsMouseOver)
                return;

            UpdateDescriptionView(null);
            var itemThatHasMouseOver = DesignerCanvas.GetItemThatHasMouseOver();
            var uiFunctionObject = itemThatHasMouseOver as UIFunctionObject;
            if (uiFunctionObject != null)
            {
                UIItem childItemThatHasMouseOver = uiFunctionObject.DesignerCanvas.GetItemThatHasMouseOver();
                if (childItemThatHasMouseOver != null)
                {
                    itemThatHasMouseOver = childItemThatHasMouseOver;
                }
            }

            if (itemThatHasMouseOver != null)
            {
                UpdateDescriptionView(itemThatHasMouseOver.ToolBoxItem);
            }
        }

        /// <summary>
        /// Builds the HTML in a fixed order: the item's description, then the control IO service
        /// description for inputs, then one linked list item per user function with the function
        /// name as href. For example, function F1 presented as Start gives &lt;li&gt;&lt;a
        /// href="F1"&gt;F1: Start&lt;/a&gt;&lt;/li&gt;.
        /// </summary>
        private void UpdateDescriptionView(ToolBoxItem toolBoxItem)
        {
            if (toolBoxItem == null)
            {
                ToolBoxItemInformationViewModel.ShowDescription(null);
                return;
            }
            var descriptionHtml = new StringBuilder();
            descriptionHtml.Append(toolBoxItem.Description);

            var toolBoxItemInput = toolBoxItem as ToolBoxItemInput;
            if (toolBoxItemInput != null && toolBoxItemInput.ControlIoService != null)
            {
                descriptionHtml.Append(toolBoxItemInput.ControlIoService.Description);
            }

            //markup
            foreach (var userFunction in toolBoxItem.UserFunctions)
            {
                descriptionHtml.Append("<li><a href=\"" + userFunction.Name + "\">" + userFunction.Name + ": " + userFunction.NamePresentation + "</a></li>");
            }

            ToolBoxItemInformationViewModel.ShowDescription(descriptionHtml.ToString(), toolBoxItem);
        }
        #endregion

        /// <summary>
        /// Shrinks in steps of 100 unless the canvas reports it is already at minimum height.
        /// </summary>
        private void ShrinkCanvasHeight(object sender, RoutedEventArgs e)
        {
            if (_designerCanvas != null && _designerCanvas.IsMinCanvasHeigt() == false)
            {
                _designerCanvas.Height -= 100;
            }
        }

        /// <summary>
        /// Grows while Height is at most 100000, so the largest reachable height is 100100: 100000
        /// grows to 100100, and later clicks do nothing.
        /// </summary>
        private void ExpandCanvasHeight(object sender, RoutedEventArgs e)
        {
            if (_designerCanvas != null && _designerCanvas.Height <= 100000)
            {
                _designerCanvas.Height += 100;
            }
        }

        private void ShrinkCanvasWidth(object sender, RoutedEventArgs e)
        {
            if (_designerCanvas != null && _designerCanvas.IsMinCanvasWidth() == false)
            {
                _designerCanvas.Width -= 100;                
            }
        }

        private void ExpandCanvasWidth(object sender, RoutedEventArgs e)
        {
            if (_designerCanvas != null && _designerCanvas.Width <= 100000)
            {
                _designerCanvas.Width += 100;
            }
        }

        /// <summary>
        /// Created once on first read; CanExecute follows the worker's TriggerOutputActivated, so
        /// the command is enabled only after the trigger output is active.
        /// </summary>
        public ICommand ProblemSolvedCommand
        {
            get
            {
                return
                    _problemSolvedCommand ??
                    (_problemSolvedCommand = new RelayCommand(param => ProblemSolved(), param => ProblemSolvedCanExecute()));
            }
        }

        private bool ProblemSolvedCanExecute()
        {
            return _faultSearchWorker.TriggerOutputActivated;
        }

        /// <summary>
        /// Close raises Closing, so WindowClosing's cleanup and snapshot restore run after the
        /// result is recorded.
        /// </summary>
        private void ProblemSolved()
        {
            TaskExecutionResult = TaskExecutionResult.TaskExecuted;
            Close();
        }

        /// <summary>
        /// The worker gets the canvas and the trigger output, which is null outside output mode;
        /// the degradation flag is the inverse of the entry's SchemaStatus.
        /// </summary>
        private void LoadFaultSearch()
        {
            _faultSearchWorker.LoadFaultSearch(DesignerCanvas, OutputToTriggerOn);
            _faultSearchWorker.SetSchemaDegradationStatus(!SelectedFaultSearchInData.SchemaStatus);
            IsSchemaEnabled = SelectedFaultSearchInData.SchemaStatus;
        }

        #region Status / Freeze frame
        /// <summary>
        /// Stores the frame's program snapshot on the entry whose Index equals the frame's
        /// DegradationNetIndex; frames with no matching entry are ignored, and nothing is
        /// dispatched to the UI thread.
        /// </summary>
        private void OnFreezeFrameAvailable(Ixrano.RALSAVIA.DiagnosticInterface.RalsaviaFreezeFrame frame)
        {
            var faultSearchInData = FaultSearchInDatas.SingleOrDefault(x => x.Index == frame.DegradationNetIndex);
            if (faultSearchInData != null)
            {
                faultSearchInData.FreezeFrameData = frame.ProgramSnapshot;
            }
        }

        /// <summary>
        /// Posts to the window's dispatcher so the message box opens on the UI thread, whichever
        /// thread raises the event.
        /// </summary>
        private void OnFreezeFrameMismatch()
        {
            Dispatcher.BeginInvoke(() =>
            {
                ShowMessage("FreezeFrameMismatchText");


            });
        }

        /// <summary>
        /// The entry's status is updated on the raising thread. UI-side state (the dependency
        /// property, the worker flag and SystemStatus) is posted to the dispatcher only when the
        /// changed schema is the selected one, so SystemStatus is recomputed only then.
        /// </summary>
        private void OnSchemaStatusChanged(int schema, bool isSchemaEnabled)
        {
            var faultSearchInData = FaultSearchInDatas.SingleOrDefault(x => x.Index == schema);

            if (faultSearchInData == null)
                return;

            faultSearchInData.SchemaStatus = isSchemaEnabled;            

            var selected = SelectedFaultSearchInData;
            if (selected != null && selected.Index == schema)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    IsSchemaEnabled = isSchemaEnabled;
                    _faultSearchWorker.SetSchemaDegradationStatus(!isSchemaEnabled);
                    SystemStatus = (FaultSearchInDatas.All(x => x.SchemaStatus));
                });
            }
        }

        /// <summary>
        /// Runs before every selection change and on close, clearing charts and stopping the
        /// worker's current search.
        /// </summary>
        private void EndFaultSearch()
        {
            ChartWindowHandler.Clear();
            _faultSearchWorker.EndFaultSearch();
        }
        #endregion

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Event handlers

        private void FaultSearchWindowLoaded(object sender, RoutedEventArgs e)
        {
            RunFaultSearchPlacementAlgorithm(DesignerCanvas);
        }

        /// <summary>
        /// Every input in all project schemes is reset, not only those of this window's entries.
        /// Fault search mode is then left on every snapshotted canvas while the current one is still shown. Status
        /// handling is disposed before the snapshots are restored. Last, the canvas is detached
        /// from the viewer, since a WPF element can have only one logical parent.
        /// </summary>
        private void WindowClosing(object sender, CancelEventArgs e)
        {
            var inputs = Project.SchemesAndStatuses.SelectMany(
                          sc => sc.DesignerCanvas.Children.OfType<UIInput>());
            foreach (var input in inputs)
            {
                input.ToolBoxItemInput.ResetIo();
            }
            FaultSearchMode(false);
            EndFaultSearch();
            Logic.Project.Instance.ChangeDiagnoseSchemeEvent -= LoadCanvasBySchemeName;
            if (_schemaStatus != null)
            {
                _schemaStatus.OnSchemaStatusChanged -= OnSchemaStatusChanged;
                _schemaStatus.Dispose();
                _schemaStatus = null;
            }

            foreach (var canvasAndSnapshot in _canvasSnapshots)
            {
                canvasAndSnapshot.Key.RestoreToSnapshot(canvasAndSnapshot.Value);
            }

            FaultSearchScrollViewer.Content = null;
            this.ChartWindowHandler?.Dispose();
        }


        /// <summary>
        /// A plain close still counts as success when the trigger output is already active;
        /// otherwise TaskExecutionResult keeps its earlier value.
        /// </summary>
        private void ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            if (ProblemSolvedCanExecute())
            {
                TaskExecutionResult = TaskExecutionResult.TaskExecuted;  
            }
            Close();
        }

        /// <summary>
        /// The canvas is detached from the viewer for the whole modal dialog and put back after
        /// ShowDialog returns.
        /// </summary>
        private void ShowFreezeFrameClick(object sender, RoutedEventArgs e)
        {
            FaultSearchScrollViewer.Content = null;
            FreezeFrameWindow freezeFrameWindow = new FreezeFrameWindow(this, DesignerCanvas.SchemaNameAlias );
            freezeFrameWindow.ShowDialog();
            FaultSearchScrollViewer.Content = DesignerCanvas;
        }

        /// <summary>
        /// Builds the chart list from Project.CurrentCanvas, which the selection setter keeps equal
        /// to the shown canvas. Items are de-duplicated by ID and the first one wins, so two items
        /// with ID X give one chart entry.
        /// </summary>
        private void ShowAllIosClick(object sender, RoutedEventArgs e)
        {
            Dictionary<string, UIInputOutput> activeInputsAndOutputs = new Dictionary<string, UIInputOutput>();

            var allInAndOutputs = Project.CurrentCanvas.GetAllUIItems().OfType<UIInputOutput>();

            foreach (var item in allInAndOutputs)
            {
                if(!activeInputsAndOutputs.ContainsKey(item.ID))
                    activeInputsAndOutputs.Add(item.ID, item);
            }

            List<UIInputOutput> activeInputsAndOutputsList = activeInputsAndOutputs.Values.ToList();

            ChartWindowHandler.ShowChartWindow(activeInputsAndOutputsList);
        }
        
       

        /// <summary>
        /// A null IsChecked counts as false.
        /// </summary>
        private void HideAliasesOnToggleButtonClick(object sender, RoutedEventArgs e)
        {
            var toggleButton = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (toggleButton != null)
                ProjectHandler.HideAliases(toggleButton.IsChecked.GetValueOrDefault());
        }

        /// <summary>
        /// A middle-button press always starts panning and sets PanningEnabled; a left-button press
        /// starts it only if PanningEnabled is already true. The drag starts only inside the
        /// viewport, which excludes the scrollbars, so they stay usable. Capturing the mouse keeps
        /// moves outside the viewer coming in.
        /// </summary>
        private void FaultSearchScrollViewer_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_designerCanvas == null)
                return;

            if ((e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed) || (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed && _designerCanvas.PanningEnabled))
            {
                _designerCanvas.PanningEnabled = true;

                var mousePos = e.GetPosition(FaultSearchScrollViewer);
                if (mousePos.X <= FaultSearchScrollViewer.ViewportWidth &&
                    mousePos.Y <= FaultSearchScrollViewer.ViewportHeight) //make sure we still can use the scrollbars
                {
                    FaultSearchScrollViewer.Cursor = Utils.GetCursor("hand_grab.cur");
                    _lastDragPoint = mousePos;
                    Mouse.Capture(FaultSearchScrollViewer);
                }
            }
        }

        /// <summary>
        /// Subscribed to both PreviewMouseUp and MouseUp, so it can run twice per release.
        /// Releasing the middle button ends panning, turns PanningEnabled off and unchecks the Pan
        /// button, so the second run returns early. Releasing another button only ends the drag and
        /// keeps panning on with the open-hand cursor.
        /// </summary>
        private void FaultScrollViewer_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_designerCanvas == null || _designerCanvas.PanningEnabled == false)
                return;

            if (e.ChangedButton == MouseButton.Middle)
            {
                FaultSearchScrollViewer.Cursor = Cursors.Arrow;
                FaultSearchScrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
                _designerCanvas.PanningEnabled = false;
                EnablePanningButton.IsChecked = false;
            }
            else
            {
                Cursor cur = Utils.GetCursor("hand_normal.cur");
                FaultSearchScrollViewer.Cursor = cur;
                FaultSearchScrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
            }
        }

        /// <summary>
        /// Scrolls against the pointer delta so the content follows the pointer: a 10 px move to
        /// the right lowers HorizontalOffset by 10. When an axis has no visible scrollbar, the
        /// canvas grows or shrinks by 1 on that axis instead; dragging up with no vertical
        /// scrollbar adds 1 to Height. At most one size branch applies per event, with vertical
        /// checked first.
        /// </summary>
        private void FaultScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (_designerCanvas == null)
                return;

            if (Mouse.MiddleButton == MouseButtonState.Pressed || Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if(_designerCanvas.PanningEnabled == false)
                    return;

                if (_lastDragPoint.HasValue)
                {
                    var posNow = e.GetPosition(FaultSearchScrollViewer);
                    double dX = posNow.X - _lastDragPoint.Value.X;
                    double dY = posNow.Y - _lastDragPoint.Value.Y;

                    _lastDragPoint = posNow;
                    FaultSearchScrollViewer.ScrollToHorizontalOffset(FaultSearchScrollViewer.HorizontalOffset - dX);
                    FaultSearchScrollViewer.ScrollToVerticalOffset(FaultSearchScrollViewer.VerticalOffset - dY);

                    if (FaultSearchScrollViewer.ComputedVerticalScrollBarVisibility != System.Windows.Visibility.Visible && dY < 0)
                    {
                        _designerCanvas.Height += 1;
                    } 
                    else if (FaultSearchScrollViewer.ComputedVerticalScrollBarVisibility != System.Windows.Visibility.Visible && dY > 0 && !_designerCanvas.IsMinCanvasHeigt())
                    {
                        _designerCanvas.Height -= 1;
                    }
                    else if (FaultSearchScrollViewer.ComputedHorizontalScrollBarVisibility != System.Windows.Visibility.Visible && dX < 0)
                    {
                        _designerCanvas.Width += 1;
                    }
                    else if (FaultSearchScrollViewer.ComputedHorizontalScrollBarVisibility != System.Windows.Visibility.Visible && dX > 0 && !_designerCanvas.IsMinCanvasWidth())
                    {
                        _designerCanvas.Width -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Changes only the cursor; PanningEnabled is left as it is.
        /// </summary>
        private void EnablePanningButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            FaultSearchScrollViewer.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Shows the open-hand cursor without setting PanningEnabled, which only the middle-button
        /// press turns on.
        /// </summary>
        private void EnablePanningButton_OnChecked(object sender, RoutedEventArgs e)
        {
            Cursor cur = Utils.GetCursor("hand_normal.cur");
            FaultSearchScrollViewer.Cursor = cur;

        }
        #endregion

        #region private
        /// <summary>
        /// Looks up textId as a UI resource key and shows it as an information box with an OK
        /// button.
        /// </summary>
        private void ShowMessage(string textId)
        {
            string message = UIResources.Get<string>("RALSAVIA", textId);
            ExtendedMessageBox.SafeShow(message, Utils.GetText("Ralsavia"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Information);
        }
        #endregion
    }

}
