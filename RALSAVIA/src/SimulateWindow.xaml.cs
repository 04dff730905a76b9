/*
 * Runs a logic scheme's DesignerCanvas as a live simulation in one of three tabs: interactive,
 * stepping through computed input combinations, or timed playback. Changing the tab or the
 * DesignerCanvas property disposes the current Simulation and asks a SchemaSimulator for a new one
 * of the matching kind. LoadSimulation prepares items and connections, subscribes to their changes
 * and picks the starting tab; UnloadSimulation undoes that preparation. Scenario and time mode
 * both keep their computed list in Scenarios; time mode also gets state and tick callbacks from
 * the simulation to drive its slider, speed and step buttons. The constructor snapshots every
 * scheme's canvas, and closing the window restores those snapshots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.Snapshot;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.Logic.ItemPlacementAlgorithms;
using Ixrano.RALSAVIA.Logic.Interface;
using System.Linq;
using Ralsavia.Model;
using Ralsavia.Model.Simulation;

namespace Ixrano.RALSAVIA.Application
{
    /// <summary>
    /// SimulateWindow.xaml.cs.
    /// </summary>
    public partial class SimulateWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by OnPropertyChanged for the plain CLR properties bound in XAML, such as the pane
        /// widths, the expanded flags and ButtonVisible.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Drives the visibility of the fakeImage overlay through the BoolToVisibility converter;
        /// in this class only ButtonTick_Click sets it, always to true.
        /// </summary>
        public static readonly DependencyProperty ShowFakeImagesProperty = DependencyProperty.Register("ShowFakeImages", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(false));

        public bool ShowFakeImages
        {
            get { return (bool)GetValue(ShowFakeImagesProperty); }
            set { SetValue(ShowFakeImagesProperty, value); }
        }

        /// <summary>
        /// Cleared at the start of every time calculation and set when the time picker is
        /// incomplete or the required maximum time is zero.
        /// </summary>
        public static readonly DependencyProperty TimeInputErrorProperty = DependencyProperty.Register("TimeInputError", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(false));

        public bool TimeInputError
        {
            get { return (bool)GetValue(TimeInputErrorProperty); }
            set { SetValue(TimeInputErrorProperty, value); }
        }

        /// <summary>
        /// Elapsed time of the most recently ticked scenario, in TimeSpan "g" format, so 12.5
        /// seconds shows as "0:00:12.5".
        /// </summary>
        public static readonly DependencyProperty DurationTextProperty = DependencyProperty.Register("DurationText", typeof(string), typeof(SimulateWindow), new PropertyMetadata(string.Empty));

        public string DurationText
        {
            get { return (string)GetValue(DurationTextProperty); }
            set { SetValue(DurationTextProperty, value); }
        }

        /// <summary>
        /// Remaining playback time, ScenarioDuration minus the current scenario time; a 30 s run
        /// ticking at 12.5 s shows 17.5 s.
        /// </summary>
        public static readonly DependencyProperty TimeLeftProperty = DependencyProperty.Register("TimeLeft", typeof(TimeSpan), typeof(SimulateWindow), new UIPropertyMetadata(TimeSpan.FromSeconds(0)));

        public TimeSpan TimeLeft
        {
            get { return (TimeSpan)GetValue(TimeLeftProperty); }
            set { SetValue(TimeLeftProperty, value); }
        }

        /// <summary>
        /// Display copy of the current entry of _simulationSpeedArray, shown in a read-only box
        /// bound OneWay.
        /// </summary>
        public static readonly DependencyProperty SpeedTextProperty = DependencyProperty.Register("SpeedText", typeof(string), typeof(SimulateWindow), new PropertyMetadata(string.Empty));

        public string SpeedText
        {
            get { return (string)GetValue(SpeedTextProperty); }
            set { SetValue(SpeedTextProperty, value); }
        }

        public static readonly DependencyProperty TruthTableDataGridProperty = DependencyProperty.Register("TruthTableDataGrid", typeof(DataGrid), typeof(SimulateWindow), new PropertyMetadata());

        /// <summary>The truth table of the schema, shown on the truth table tab when set.</summary>
        public DataGrid TruthTableDataGrid
        {
            get { return (DataGrid)GetValue(TruthTableDataGridProperty); }
            set { SetValue(TruthTableDataGridProperty, value); }
        }

        /// <summary>
        /// Passed to RunTimeSimulation as its tick and sub-tick arguments; the simulator decides
        /// what unit they are in.
        /// </summary>
        private const int TickSize = 250;
        private const int SubTickSize = 10;

        /// <summary>
        /// Reads the repository configuration on every access, so it always reflects the current
        /// setting.
        /// </summary>
        public bool RDMode
        {
            get
            {
                return RalsaviaManager.Instance.Configuration.RDMode;
            }
        }

        /// <summary>
        /// When this property changes, PropertyChanged event is raised.
        /// </summary>
        public DesignerCanvas DesignerCanvas
        {
            get
            {
                return _canvas;
            }
            set
            {
                // Only a different canvas triggers the unload and load cycle. UnloadSimulation
                // runs while _canvas still holds the old canvas, because it walks the items
                // through this property.
                if (_canvas != value)
                {
                    UnloadSimulation();
                    _canvas = value;
                    // The project's current canvas is updated even when null is assigned.
                    Project.Instance.CurrentCanvas = _canvas;
                    if (_canvas != null)
                    {
                        // Calling LoadSimulationType explicitly is needed: if LoadSimulation
                        // selects the tab that is already selected, the TabControl raises no
                        // SelectionChanged and no simulation would be built for the new canvas.
                        LoadSimulation();
                        LoadSimulationType();
                    }
                }

                // Raised even when the same canvas is assigned again.
                OnPropertyChanged("DesignerCanvas");
            }
        }

        /// <summary>
        /// Shrinks the canvas height.
        /// </summary>
        private void ShrinkCanvasHeight(object sender, RoutedEventArgs e)
        {
            // Shrinks in steps of 100 while the canvas reports it is above its minimum height; a
            // 600 high canvas becomes 500.
            if (_canvas != null && !_canvas.IsMinCanvasHeigt())
            {
                _canvas.Height -= 100;
            }
        }

        /// <summary>
        /// Expands the canvas height.
        /// </summary>
        private void ExpandCanvasHeight(object sender, RoutedEventArgs e)
        {
            // The bound is tested before adding, so the height can reach 100100: 100000 passes the
            // test and becomes 100100, after which the button does nothing.
            if (_canvas != null && _canvas.Height <= 100000)
            {
                _canvas.Height += 100;
            }
        }

        /// <summary>
        /// Shrinks the canvas width.
        /// </summary>
        private void ShrinkCanvasWidth(object sender, RoutedEventArgs e)
        {
            // Same rule as the height: steps of 100, stopping once the canvas reports its minimum
            // width.
            if (_canvas != null && !_canvas.IsMinCanvasWidth())
            {
                _canvas.Width -= 100;
            }
        }

        /// <summary>
        /// Expands the canvas width.
        /// </summary>
        private void ExpandCanvasWidth(object sender, RoutedEventArgs e)
        {

            // As with the height, 100000 still passes the test, so the width tops out at 100100.
            if (_canvas != null && _canvas.Width <= 100000)
            {
                _canvas.Width += 100;
            }

        }

        /// <summary>
        /// Gets the command used for auto resizing the canvas.
        /// </summary>
        public static RoutedCommand AutoResizeCommand { get; } =
            new RoutedUICommand("AutoResizeCommand", "AutoResizeCommand", typeof(FunctionObjectWindow), new InputGestureCollection()
            {
                new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1")
            });

        /// <summary>
        /// Holds the list from the last Calculate in either mode; in time mode these are
        /// TimeScenario objects stored as their base type and cast back by the slider handler.
        /// </summary>
        private List<Ralsavia.Model.Simulation.Scenario> Scenarios { get; set; } = new List<Ralsavia.Model.Simulation.Scenario>();
        /// <summary>
        /// Zero-based index into Scenarios of the shown scenario; the counter text displays it plus
        /// one.
        /// </summary>
        private static int _scenarioCounter = 0;
        private GridLength _descriptionViewWidth;

        /// <summary>
        /// Gets or sets width of description view in pixels.
        /// </summary>
        public GridLength DescriptionViewWidth
        {
            get
            {
                return _descriptionViewWidth;
            }
            // Bound TwoWay to the third column of all three tabs, so a width set in one tab
            // applies to every tab.
            set
            {
                _descriptionViewWidth = value;
                OnPropertyChanged(nameof(DescriptionViewWidth));
            }
        }

        /// <summary>
        /// Shared by the description expanders of all three tabs through TwoWay bindings.
        /// </summary>
        private bool _isDescriptionViewExpanded;

        /// <summary>
        /// Gets or sets if description view is expanded.
        /// </summary>
        public bool IsDescriptionViewExpanded
        {
            get
            {
                return _isDescriptionViewExpanded;
            }
            set
            {
                _isDescriptionViewExpanded = value;
                OnPropertyChanged(nameof(IsDescriptionViewExpanded));
            }
        }

        /// <summary>
        /// Gets or sets if panning is enabled on the simulation.
        /// Valid for Interactive and Scenario mode.
        /// </summary>
        public bool IsSimulationPanningEnabled
        {
            // Left-button dragging pans only while this is true; middle-button dragging always
            // pans. The toggle handlers write the backing field directly, so they raise no
            // PropertyChanged.
            get
            {
                return _isSimulationPanningEnabled;
            }
            set
            {
                _isSimulationPanningEnabled = value;
                OnPropertyChanged(nameof(IsSimulationPanningEnabled));
            }
        }

        /// <summary>
        /// Gets or sets width of scheme view in pixels.
        /// </summary>
        public GridLength SchemeViewWidth
        {
            get
            {
                return _schemeViewWidth;
            }
            // Bound TwoWay to the first column of every tab, like DescriptionViewWidth.
            set
            {
                _schemeViewWidth = value;
                OnPropertyChanged(nameof(SchemeViewWidth));
            }
        }

        /// <summary>
        /// Shared by the scheme-list expanders of all three tabs.
        /// </summary>
        private bool _isSchemeViewExpanded;

        /// <summary>
        /// Gets or sets if scheme view is expanded.
        /// </summary>
        public bool IsSchemeViewExpanded
        {
            get
            {
                return _isSchemeViewExpanded;
            }
            set
            {
                _isSchemeViewExpanded = value;
                OnPropertyChanged(nameof(IsSchemeViewExpanded));
            }
        }

        /// <summary>
        /// Enabled once a time calculation succeeds, so the user can seek only inside a computed
        /// run.
        /// </summary>
        private bool _durationSliderEnabled;

        public bool DurationSliderEnabled
        {
            get => _durationSliderEnabled;
            set
            {
                _durationSliderEnabled = value;
                OnPropertyChanged(nameof(DurationSliderEnabled));
            }
        }

        private DesignerCanvas _canvas;

        /// <summary>
        /// At most one simulation is alive: LoadSimulationType disposes the previous one before
        /// creating the next, and closing the window disposes the last.
        /// </summary>
        private Simulation CurrentSimulation { get; set; }

        /// <summary>
        /// Null while no simulation exists; callers such as ResetScenarios pass it straight to
        /// ShowScenario.
        /// </summary>
        private Ralsavia.Model.Simulation.Scenario DefaultScenario => CurrentSimulation?.DefaultScenario;

        private GridLength _schemeViewWidth;

        private ViewModels.ToolBoxItemInformationViewModel _toolBoxItemInformationViewModel;

        /// <summary>
        /// Gets the ToolBoxItemInformationViewModel.
        /// </summary>
        public ToolBoxItemInformationViewModel ToolBoxItemInformationViewModel
        {
            get
            {
                return _toolBoxItemInformationViewModel;
            }

            private set
            {
                _toolBoxItemInformationViewModel = value;
                OnPropertyChanged(nameof(ToolBoxItemInformationViewModel));
            }
        }

        private ViewModels.SimulationSchemesViewModel _simulationSchemesViewModel;

        /// <summary>
        /// Gets the simulation ViewModel of schemes used by view.
        /// </summary>
        public SimulationSchemesViewModel SimulationSchemesViewModel
        {
            get
            {
                return _simulationSchemesViewModel;
            }

            private set
            {
                _simulationSchemesViewModel = value;
                OnPropertyChanged(nameof(SimulationSchemesViewModel));
            }
        }

        /// <summary>
        /// One snapshot per scheme in the project, taken before simulation changes anything and
        /// restored on close, so simulation state on every scheme is undone.
        /// </summary>
        private readonly List<CanvasSnapshot> _canvasSnapshots;
        /// <summary>
        /// Last mouse position in _scrollViewer coordinates during a drag; null when no drag is in
        /// progress.
        /// </summary>
        private Point? _lastDragPoint;
        /// <summary>
        /// Scroll viewer of the active tab. LoadSimulationType switches it, and the pan handlers
        /// use it instead of the event sender.
        /// </summary>
        private ScrollViewer _scrollViewer;
        private bool _isSimulationPanningEnabled = false;
        /// <summary>
        /// Created once per window and used to build the interactive, scenario and time
        /// simulations.
        /// </summary>
        private readonly SchemaSimulator _simulator;

        /// <summary>
        /// Constructor
        /// </summary>
        public SimulateWindow()
        {
            // Only loads the XAML; DataContext, the simulator, the snapshots and the speed table
            // stay unset with this constructor.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canvas">Canvas.</param>
        public SimulateWindow(DesignerCanvas canvas)
        {
            InitializeComponent();

            // Makes the window its own binding source, so the XAML bindings resolve to the
            // properties declared here.
            DataContext = this;
            _simulator = Project.Instance.CreateSimulator();

            // Snapshots are taken here, before Window_Loaded runs LoadSimulation and changes the
            // items.
            _canvasSnapshots = Ixrano.RALSAVIA.Logic.Project.Instance.SchemesAndStatuses.Select(x => x.DesignerCanvas.TakeSnapshot()).ToList();

            // Assigns the field and not the DesignerCanvas property, so no load happens yet;
            // LoadSimulation runs from Window_Loaded.
            _canvas = canvas;

            // The base title is kept so LoadSimulation can rebuild "title - alias" on each canvas
            // change without stacking suffixes.
            _title = this.Title;
            Title = Title + " - " + canvas.SchemaNameAlias;

            // Hides the scenario combo box, the Tick button and the step panel on the interactive
            // tab, which all bind to ButtonVisible.
            ButtonVisible = Visibility.Collapsed;
            _canvas.DeselectAllSelectedItems();
            this.InteractivePresenter.Content = _canvas;

            DescriptionViewWidth = new GridLength(200);
            IsDescriptionViewExpanded = true;
            SchemeViewWidth = new GridLength(200);
            IsSchemeViewExpanded = true;

            ToolBoxItemInformationViewModel = new ToolBoxItemInformationViewModel();

            // The scheme list must be filled before LoadSimulation, which looks up the entry
            // matching the canvas to select it.
            SimulationSchemesViewModel = new SimulationSchemesViewModel(this);
            var project = Project.Instance;
            SimulationSchemesViewModel.UpdateSchemes(project);

            // Setup scroll via drag
            _scrollViewer = InteractiveScrollViewer;
            // The same four handlers are attached to all three scroll viewers. PreviewMouseDown
            // tunnels, so panning starts before items on the canvas see the press. Both the
            // preview and bubbling up events are handled; a second run finds PanningEnabled
            // cleared after a middle release, or repeats the cursor reset after a left release.
            this.InteractiveScrollViewer.PreviewMouseDown += this.SimulationScrollViewer_MouseButtonDown;
            this.InteractiveScrollViewer.PreviewMouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.InteractiveScrollViewer.MouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.InteractiveScrollViewer.MouseMove += this.SimulationScrollViewer_MouseMove;

            this.ScenarioScrollViewer.PreviewMouseDown += this.SimulationScrollViewer_MouseButtonDown;
            this.ScenarioScrollViewer.PreviewMouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.ScenarioScrollViewer.MouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.ScenarioScrollViewer.MouseMove += this.SimulationScrollViewer_MouseMove;

            this.TimeSimulationScrollViewer.PreviewMouseDown += this.SimulationScrollViewer_MouseButtonDown;
            this.TimeSimulationScrollViewer.PreviewMouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.TimeSimulationScrollViewer.MouseUp += this.SimulationScrollViewer_MouseButtonUp;
            this.TimeSimulationScrollViewer.MouseMove += this.SimulationScrollViewer_MouseMove;
            // Index 2 selects 1 in the table below, so playback starts at normal speed; the +/-
            // buttons move the index within 0 to 4.
            _speedIndex = 2;
            _simulationSpeedArray = new[]
            {
                0.1, 0.5, 1, 5, 10
            };
            SpeedText = _simulationSpeedArray[_speedIndex].ToString();


            // Registers the Ctrl+1 auto-resize binding on this window.
            SetupCommands();
        }


        /// <summary>
        /// Undoes LoadSimulation on the current canvas. It unsubscribes ToolBoxItemChanged from the
        /// same three item kinds LoadSimulation subscribed, so the old canvas stops calling back;
        /// collapses switches and stepwise conversions; resets every item; turns off simulation and
        /// fault-search mode on connections and all three canvas modes; and clears Scenarios.
        /// </summary>
        private void UnloadSimulation()
        {
            if (CurrentSimulation == null)
                LoadSimulationType();

            foreach (UIItem uiItem in DesignerCanvas.GetAllUIItems())
            {
                UIInput uiInput = uiItem as UIInput;
                if (uiInput != null)
                {
                    uiInput.ToolBoxItemChanged -= ToolBoxItemChanged;
                }

                UIOutput uiOutput = uiItem as UIOutput;
                if (uiOutput != null)
                {
                    uiOutput.ToolBoxItemChanged -= ToolBoxItemChanged;
                }

                UIOperatorWithDigitalState operatorItem = uiItem as UIOperatorWithDigitalState;
                if (operatorItem != null)
                {
                    operatorItem.ToolBoxItemChanged -= ToolBoxItemChanged;
                }

                UISwitch switchItem = uiItem as UISwitch;
                if (switchItem != null)
                {
                    switchItem.IsExpanded = false;
                }

                UIStepwiseLinearConversion stepwiseLinearConversion = uiItem as UIStepwiseLinearConversion;
                if (stepwiseLinearConversion != null)
                {
                    stepwiseLinearConversion.IsExpanded = false;
                }
                // Reset comes after collapsing, so each item goes back to its non-simulation state
                // once its expanded view is closed.
                uiItem.Reset();
            }

            // Fault-search mode is cleared here as well, even though LoadSimulation never sets it.
            foreach (Connection connection in DesignerCanvas.GetAllConnections())
            {
                connection.SimulationMode = false;
                connection.FaultSearchMode = false;
            }

            this.DesignerCanvas.SimulationMode = false;
            this.DesignerCanvas.ScenarioMode = false;
            this.DesignerCanvas.TimeMode = false;

            Scenarios?.Clear();
        }

        /// <summary>
        /// Prepares the current canvas for simulation and chooses the starting tab. It must run
        /// after the scheme list is filled; the simulation object itself is created by
        /// LoadSimulationType.
        /// </summary>
        private void LoadSimulation()
        {
            // Rebuilt from _title so repeated canvas changes don't stack suffixes.
            Title = _title + " - " + DesignerCanvas.SchemaNameAlias;
            EnablePlayButtons = false;

            // Matches on SchemaName and not on the alias; if no entry matches, the selection stays
            // as it was, and if several match the last one wins.
            foreach (SchemeAndStatus schemeAndStatus in this.SimulationSchemesViewModel.SchemeAndStatuses)
            {
                if (schemeAndStatus.SchemeName == this.DesignerCanvas.SchemaName)
                {
                    this.SimulationSchemesViewModel.SelectedItem = schemeAndStatus;
                }
            }

            // Every item gets the same starting state before any change handler is attached, so
            // none of these assignments can reach ToolBoxItemChanged.
            foreach (UIItem uiItem in DesignerCanvas.GetAllUIItems())
            {
                uiItem.SimulationMode = true;
                uiItem.EvaluationState = EvaluationState.SetState;
                uiItem.GraphicalState = GraphicalState.NotAvailable;
            }

            foreach (Connection connection in DesignerCanvas.GetAllConnections())
            {
                connection.SimulationMode = true;
            }
            foreach (UIItem uiItem in DesignerCanvas.GetAllUIItems())
            {
                UIInput item = uiItem as UIInput;
                if (item != null)
                {
                    // Subscribes the same three kinds UnloadSimulation unsubscribes, so a load
                    // followed by an unload leaves no handler behind.
                    item.ToolBoxItemChanged += ToolBoxItemChanged;
                }

                UIOutput uiOutput = uiItem as UIOutput;
                if (uiOutput != null)
                {
                    uiOutput.ToolBoxItemChanged += ToolBoxItemChanged;
                }

                UIOperatorWithDigitalState operatorItem = uiItem as UIOperatorWithDigitalState;
                if (operatorItem != null)
                {
                    operatorItem.ToolBoxItemChanged += ToolBoxItemChanged;
                }

                // Items of these types hold internal state (latches, counters, timers), so they
                // are forced to Undefined before simulation starts.
                if (uiItem.Type == ItemType.SETRESET
                    || uiItem.Type == ItemType.SETRESETWITHPERSISTENT
                    || uiItem.Type == ItemType.TOGGLE
                    || uiItem.Type == ItemType.TOGGLEWITHPERSISTENT
                    || uiItem.Type == ItemType.ONDELAYTIMER
                    || uiItem.Type == ItemType.OFFDELAYTIMER
                    || uiItem.Type == ItemType.TIMER
                    || uiItem.Type == ItemType.PULSEGENERATOR)
                {
                    uiItem.SetState(GraphicalState.NotAvailable);
                }

            }

            // Items are laid out again for simulation; the text connection lines are recalculated
            // afterwards because their positions depend on the items they label.
            DesignerCanvas.PlaceItems(new ExpandFunctionObjectPlacementAlgorithm());

            foreach (Connection textConnectionLine in this.DesignerCanvas.Children.OfType<Connection>())
            {
                textConnectionLine.RecalculatePosition();
            }

            // A single timer or pulse generator enables the Time tab and disables Scenarios;
            // Interactive is always available. A canvas with one UITimer therefore opens on the
            // Time tab.
            TimeModeAvailable = DesignerCanvas.GetAllUIItems().Any(x => x is UITimer || x is UIPulseGenerator);
            ScenarioModeAvailable = !TimeModeAvailable;
            InteractiveModeAvailable = true;
            if (TimeModeAvailable)
            {
                // Selecting a tab other than the current one raises SelectionChanged, which calls
                // LoadSimulationType.
                this._simulateTabControl.SelectedItem = this._timeSimulationTabItem;
            }
            else
            {
                this._simulateTabControl.SelectedItem = this._interactiveTabItem;
            }
            // Fill the combo box items
            foreach (UIItem uiItem in DesignerCanvas.GetAllUIItems())
            {
                List<Label> labelList = new List<Label>();
                if (TimeModeAvailable)
                {
                    labelList.Add(new Label { Content = "1" });
                    labelList.Add(new Label { Content = "0" });
                    labelList.Add(new Label { Content = " " });
                }
                else
                {
                    labelList.Add(new Label { Content = "1" });
                    labelList.Add(new Label { Content = "0" });
                    labelList.Add(new Label { Content = "?" });
                }
                uiItem.ComboBoxItems = labelList;
            }
        }

        /// <summary>
        /// Builds the simulation for the selected tab and does nothing when no TabItem is selected.
        /// Each branch first clears the other presenters, because a WPF element can have only one
        /// visual parent, then hosts the canvas, points _scrollViewer at that tab's viewer and sets
        /// exactly one of the canvas's three mode flags.
        /// </summary>
        private void LoadSimulationType()
        {
            if (this._simulateTabControl.SelectedItem is TabItem tab)
            {
                // The old simulation is disposed before a new one replaces it, whichever branch
                // follows.
                CurrentSimulation?.Dispose();
                switch (tab.Name)
                {
                    case nameof(_scenarioTabItem):
                        this.InteractivePresenter.Content =null;
                        this.TimeSimulationPresenter.Content = null;
                        this.ScenarioPresenter.Content = this.DesignerCanvas;
                        _scrollViewer = ScenarioScrollViewer;

                        // The scenario simulation is created before the canvas flags are switched;
                        // ResetScenarios then shows the default scenario and empties the list, so
                        // the counter reads 0/0 until Calculate is pressed.
                        CurrentSimulation = _simulator.RunScenarios(this.DesignerCanvas);
                        this.DesignerCanvas.SimulationMode = false;
                        this.DesignerCanvas.ScenarioMode = true;
                        this.DesignerCanvas.TimeMode = false;

                        ResetScenarios();

                        UpdateScenarioInfo();
                        break;
                    case nameof(_interactiveTabItem):
                        this.ScenarioPresenter.Content = null;
                        this.TimeSimulationPresenter.Content = null;
                        this.InteractivePresenter.Content = this.DesignerCanvas;
                        _scrollViewer = InteractiveScrollViewer;

                        CurrentSimulation = _simulator.RunInteractive(this.DesignerCanvas);
                        this.DesignerCanvas.SimulationMode = true;
                        this.DesignerCanvas.ScenarioMode = false;
                        this.DesignerCanvas.TimeMode = false;

                        // Interactive mode starts from the default scenario, so every input begins
                        // with its default value.
                        CurrentSimulation.ShowScenario(DefaultScenario);
                        break;
                    case nameof(_timeSimulationTabItem):
                        this.ScenarioPresenter.Content = null;
                        this.InteractivePresenter.Content = null;
                        this.TimeSimulationPresenter.Content = this.DesignerCanvas;
                        _scrollViewer = TimeSimulationScrollViewer;

                        // Step buttons stay disabled and the status stays Initialized until a time
                        // calculation exists; UpdateUIState enables them later.
                        this.NextTimeScenarioButton.IsEnabled = false;
                        this.PreviousTimeScenarioButton.IsEnabled = false;
                        this.SimulationStatus = SimulationState.NotRunning;
                        this.DesignerCanvas.SimulationMode = false;
                        this.DesignerCanvas.ScenarioMode = false;
                        this.DesignerCanvas.TimeMode = true;

                        var simulation = _simulator.RunTimeSimulation(this.DesignerCanvas, TickSize, SubTickSize);

                        //Shows the default scenario to reset all values that are not set by the simulation itself
                        simulation.ShowScenario(DefaultScenario);

                        // The handlers are attached to the new simulation object created just
                        // above.
                        simulation.SimulationStateChanged += OnSimulationStateChanged;
                        simulation.OnTick += this.OnSimulationTick;

                        // Always set to true when entering time mode.
                        this.HasInfiniteRunningItems = true;
                        this.CurrentSimulation = simulation;
                        // Replaces the previous run's event marks with a single mark at 0 until
                        // Calculate supplies new event times.
                        this.TimeProgressHorizontalSlider.Ticks = new DoubleCollection { 0 };
                        break;
                }

                // Expand all FunctionObjects
                foreach (UIFunctionObject functionObject in DesignerCanvas.GetAllUIItems().OfType<UIFunctionObject>())
                {
                    // Runs for every mode, after the canvas has been placed in its presenter.
                    functionObject.IsExpanded = true;
                }
            }
        }

        private void SetupCommands()
        {
            // CanExecute enables Ctrl+1 only while a project exists; Executed resizes the canvas
            // to its content.
            CommandBinding commandBinding = new CommandBinding(AutoResizeCommand);
            commandBinding.Executed += AutoResizeCommandExecuted;
            commandBinding.CanExecute += AutoResizeCommandCanExecute;
            CommandBindings.Add(commandBinding);
        }

        private void AutoResizeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.Instance.ProjectExists;
        }

        private void AutoResizeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ResizeCanvas();
        }

        private void ResizeCanvas()
        {
            _canvas.AutoResizeCanvas();
        }

        /// <summary>
        /// SelectionChanged is a routed event, so selections in the inner ComboBox and ListBoxes
        /// bubble up here. Only changes whose added items are tabs rebuild the simulation.
        /// </summary>
        private void _simulateTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.OfType<TabItem>().Any())
            {
                LoadSimulationType();
            }
        }

        /// <summary>
        /// A middle press always starts panning, a left press only with the pan toggle on.
        /// PanningEnabled is set before the position test, but only a press inside the viewport
        /// (not on the scroll bars) starts a drag: with an 800 wide viewport, a press at x=810 sets
        /// no drag point and captures nothing.
        /// </summary>
        private void SimulationScrollViewer_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_canvas == null)
            {
                return;
            }

            if ((e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
                || (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed && IsSimulationPanningEnabled))
            {
                _canvas.PanningEnabled = true;
                Point p = e.GetPosition(_scrollViewer);
                if (p.X <= _scrollViewer.ViewportWidth && p.Y <= _scrollViewer.ViewportHeight)
                {
                    Cursor moveCursor =
                        Utils.GetCursor("hand_grab.cur");
                    _scrollViewer.Cursor = moveCursor;
                    _lastDragPoint = p;
                    // Capturing the mouse keeps move events arriving while the cursor leaves the
                    // viewer during a drag.
                    Mouse.Capture(_scrollViewer);
                }
            }
        }

        /// <summary>
        /// A middle release ends panning completely and unchecks the pan toggles; a left release
        /// only ends the current drag, keeping pan mode on with the open-hand cursor.
        /// </summary>
        private void SimulationScrollViewer_MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_canvas == null || !_canvas.PanningEnabled)
            {
                return;
            }

            if (e.ChangedButton == MouseButton.Middle)
            {
                _scrollViewer.Cursor = Cursors.Arrow;
                _scrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
                _canvas.PanningEnabled = false;
                EnablePanningButton.IsChecked = false;
                EnablePanningButtonScenario.IsChecked = false;
                IsSimulationPanningEnabled = false;
            }
            else
            {
                Cursor moveCursor = Utils.GetCursor("hand_normal.cur");
                _scrollViewer.Cursor = moveCursor;
                _scrollViewer.ReleaseMouseCapture();
                _lastDragPoint = null;
            }
        }

        /// <summary>
        /// Scrolls by the mouse movement since the last event in the opposite direction, so the
        /// content follows the cursor. Dragging from (100,100) to (130,90) gives panHorizontal 30
        /// and panVertical -10: the horizontal offset drops by 30 and the vertical offset rises by
        /// 10.
        /// </summary>
        private void SimulationScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (_canvas == null)
            {
                return;
            }

            if (_scrollViewer == null)
            {
                return;
            }

            if (Mouse.MiddleButton == MouseButtonState.Pressed || Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (!_canvas.PanningEnabled)
                {
                    return;
                }

                if (_lastDragPoint != null)
                {
                    Point p = e.GetPosition(_scrollViewer);

                    double panHorizontal = p.X - ((Point)_lastDragPoint).X;
                    double panVertical = p.Y - ((Point)_lastDragPoint).Y;

                    // Storing the new point makes each move event apply only its own delta.
                    _lastDragPoint = p;
                    _scrollViewer.ScrollToHorizontalOffset(_scrollViewer.HorizontalOffset - panHorizontal);
                    _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - panVertical);
                    // Without a scroll bar in an axis, scrolling has no effect there, so the drag
                    // resizes the canvas by 1 pixel instead. Only the first matching branch runs,
                    // so a vertical change takes precedence over a horizontal one in the same
                    // move.
                    if (_scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible && panVertical < 0)
                    {
                        _canvas.Height += 1.0;
                    }
                    else if (_scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Visible && panVertical > 0 && !_canvas.IsMinCanvasHeigt())
                    {
                        _canvas.Height -= 1.0;
                    }
                    else if (_scrollViewer.ComputedHorizontalScrollBarVisibility != Visibility.Visible && panHorizontal < 0)
                    {
                        _canvas.Width += 1.0;
                    }
                    else if (_scrollViewer.ComputedHorizontalScrollBarVisibility != Visibility.Visible && panHorizontal > 0 && !_canvas.IsMinCanvasWidth())
                    {
                        _canvas.Width -= 1.0;
                    }
                }
            }
        }

        #region Event handlers


        /// <summary>
        /// Prepares the canvas passed to the constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadSimulation();
            if (TruthTableDataGrid != null)
            {
                this._truthTableTabItem.Visibility = Visibility.Visible;
                this._simulateTabControl.SelectedItem = this._truthTableTabItem;
            }
        }

        /// <summary>
        /// Order matters: items are unloaded while the simulation still exists, the simulation is
        /// then disposed, every scheme is restored from its snapshot, and finally the canvas is
        /// detached from the presenters.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            UnloadSimulation();
            CurrentSimulation?.Dispose();
            CurrentSimulation = null;
            foreach (CanvasSnapshot snapshot in _canvasSnapshots)
            {
                snapshot.RestoreToSnapshot();
            }

            this.ScenarioPresenter.Content = null;
            this.InteractivePresenter.Content = null;
            this.TimeSimulationPresenter.Content = null;
        }

        private void EnableStateComboBox(bool enable)
        {
            foreach (UIItem uiItem in _canvas.GetAllUIItems())
            {
                uiItem.PossibleToChangeEvaluationState = enable;
            }
        }

        private string GetResourceText(string key)
        {
            if (!Resources.Contains(key))
            {
                return string.Empty;
            }

            return Resources[key].ToString();
        }

        private int GetNumberOfUniqueInputs(Ixrano.RALSAVIA.Logic.DesignerCanvas designerCanvas)
        {
            IEnumerable<UIInput> inputs = designerCanvas.GetAllUIItems().OfType<UIInput>();
            Dictionary<string, UIInput> inputDictionary = new Dictionary<string, UIInput>();
            foreach (UIInput input in inputs.Where(input => !inputDictionary.ContainsKey(input.ToolBoxItem.Name)))
            {
                inputDictionary.Add(input.ToolBoxItem.Name, input);
            }

            return inputDictionary.Count;
        }
        public static readonly DependencyProperty InteractiveModeAvailableProperty = DependencyProperty.Register("InteractiveModeAvailable", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(false));

        public bool InteractiveModeAvailable
        {
            get => (bool)GetValue(InteractiveModeAvailableProperty);
            set => SetValue(InteractiveModeAvailableProperty, value);
        }

        public static readonly DependencyProperty ScenarioModeAvailableProperty = DependencyProperty.Register("ScenarioModeAvailable", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(false));

        public bool ScenarioModeAvailable
        {
            get => (bool)GetValue(ScenarioModeAvailableProperty);
            set => SetValue(ScenarioModeAvailableProperty, value);
        }

        public static readonly DependencyProperty EnablePlayButtonsProperty = DependencyProperty.Register("EnablePlayButtons", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(true));

        public bool EnablePlayButtons
        {
            get => (bool)GetValue(EnablePlayButtonsProperty);
            set => SetValue(EnablePlayButtonsProperty, value);
        }
        public static readonly DependencyProperty ScenarioCounterTextProperty = DependencyProperty.Register("ScenarioCounterText", typeof(string), typeof(SimulateWindow), new PropertyMetadata("0/0"));

        public string ScenarioCounterText
        {
            get => (string)GetValue(ScenarioCounterTextProperty);
            set => SetValue(ScenarioCounterTextProperty, value);
        }
        /// <summary>
        /// Any change on an input, output or digital-state operator makes the computed scenarios
        /// outdated: the default scenario is shown again, the list is cleared and the counter falls
        /// back to 0/0.
        /// </summary>
        private void ToolBoxItemChanged(object sender, EventArgs e)
        {
            ResetScenarios();
            UpdateScenarioInfo();
        }

        /// <summary>
        /// Calculates the input combinations for scenario mode. It refuses when the simulation
        /// reports it is not executable or has more than 10 variables: 10 is accepted and 11 shows
        /// a message.
        /// </summary>
        private void ButtonCalcScenarios_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is ScenarioSimulation scenarioSimulation)
            {
                if (!scenarioSimulation.IsExecutable)
                {
                    ShowMessage("UndefinedAnalogSignalsText");
                    return;
                }

                if (scenarioSimulation.VariableCount > 10)
                {
                    ShowMessage("TooManyFreeSignalsText");
                    return;
                }

                Scenarios = scenarioSimulation.GetScenarios().ToList();

                if (Scenarios.Count > 0)
                {
                    // Restarts at the first scenario so the counter never points past the new
                    // list.
                    _scenarioCounter = 0;
                    ShowScenario();
                }
                else
                {
                    ShowMessage("NoScenariosText");
                    // With an empty result the default scenario is shown again, so no stale
                    // combination stays on the canvas.
                    ResetScenarios();
                }
                UpdateScenarioInfo();
            }
        }

        /// <summary>
        /// Steps back and wraps: with 5 scenarios, index 0 goes to 4.
        /// </summary>
        private void ButtonPrev_Click(object sender, RoutedEventArgs e)
        {
            if (Scenarios == null || Scenarios.Count < 1)
            {
                return;
            }

            if (_scenarioCounter > 0)
            {
                _scenarioCounter--;
            }
            else
            {
                _scenarioCounter = Scenarios.Count - 1;
            }

            ShowScenario();
            UpdateScenarioInfo();
        }

        /// <summary>
        /// Steps forward and wraps: with 5 scenarios, index 4 goes to 0.
        /// </summary>
        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            if (Scenarios == null || Scenarios.Count < 1)
            {
                return;
            }

            if (_scenarioCounter < Scenarios.Count - 1)
            {
                _scenarioCounter++;
            }
            else
            {
                _scenarioCounter = 0;
            }

            ShowScenario();
            UpdateScenarioInfo();
        }

        /// <summary>
        /// Needs a live CurrentSimulation; it shows the default scenario before the list is
        /// emptied.
        /// </summary>
        private void ResetScenarios()
        {
            CurrentSimulation.ShowScenario(DefaultScenario);
            Scenarios?.Clear();
        }

        /// <summary>
        /// Shows the scenario at _scenarioCounter; callers set the index inside the list before
        /// calling.
        /// </summary>
        private void ShowScenario()
        {
            if (Scenarios != null)
            {
                Ralsavia.Model.Simulation.Scenario scenario = Scenarios[_scenarioCounter];
                CurrentSimulation.ShowScenario(scenario);
            }
        }

        /// <summary>
        /// Shows the third of eight scenarios as "3/8"; with an empty list it shows "0/0" and
        /// disables the step buttons.
        /// </summary>
        private void UpdateScenarioInfo()
        {
            if (Scenarios?.Count > 0)
            {
                ScenarioCounterText = $"{(_scenarioCounter + 1)}/{Scenarios.Count}";
                EnablePlayButtons = true;
            }
            else
            {
                ScenarioCounterText = "0/0";
                EnablePlayButtons = false;
            }
        }

        /// <summary>
        /// The text id is a key in the "RALSAVIA" UI resources; the title comes from the "Ralsavia" text,
        /// and the icon is always Question.
        /// </summary>
        internal static void ShowMessage(string textId)
        {
            ExtendedMessageBox.SafeShow(UIResources.Get<string>("RALSAVIA", textId), Utils.GetText("Ralsavia"), ExtendedMessageBoxButton.OK, ExtendedMessageBoxImage.Question);
        }
        public static readonly DependencyProperty TimeModeAvailableProperty = DependencyProperty.Register("TimeModeAvailable", typeof(bool), typeof(SimulateWindow), new PropertyMetadata(false));

        public bool TimeModeAvailable
        {
            get => (bool)GetValue(TimeModeAvailableProperty);
            set => SetValue(TimeModeAvailableProperty, value);
        }

        /// <summary>
        /// Time of the last scenario in the computed time run, or zero when the run is empty; it is
        /// also the slider maximum.
        /// </summary>
        public static readonly DependencyProperty ScenarioDurationProperty = DependencyProperty.Register("ScenarioDuration", typeof(TimeSpan), typeof(SimulateWindow), new PropertyMetadata(default(TimeSpan)));

        public TimeSpan ScenarioDuration
        {
            get => (TimeSpan)GetValue(ScenarioDurationProperty);
            set => SetValue(ScenarioDurationProperty, value);
        }
        /// <summary>
        /// Updated on the canvas dispatcher from the simulation's state-changed event; Start/Stop
        /// and UpdateUIState branch on it.
        /// </summary>
        public static readonly DependencyProperty SimulationStatusProperty = DependencyProperty.Register("SimulationStatus", typeof(SimulationState), typeof(SimulateWindow), new PropertyMetadata(SimulationState.NotRunning));

        public SimulationState SimulationStatus
        {
            get => (SimulationState)GetValue(SimulationStatusProperty);
            set => SetValue(SimulationStatusProperty, value);
        }
        public static readonly DependencyProperty DurationProperty = DependencyProperty.Register("Duration", typeof(string), typeof(SimulateWindow), new UIPropertyMetadata(TimeSpan.FromSeconds(0).ToString()));

        public string Duration
        {
            get => (string)GetValue(DurationProperty);
            private set => SetValue(DurationProperty, value);
        }
        /// <summary>
        /// Computes a time run: it validates the picker, sets the maximum time, asks the simulation
        /// for its scenarios and sets up the duration, speed and slider from them.
        /// </summary>
        private void ButtonCalcTimeScenario_Click(object sender, RoutedEventArgs e)
        {
            if (!(CurrentSimulation is TimeSimulation timeSimulation))
            {
                return;
            }

            this.TimeInputError = false;
            // All four picker values must be present, even when their total would be valid.
            if (!this.SimulationTimePicker.Seconds.HasValue || !this.SimulationTimePicker.Minutes.HasValue || !this.SimulationTimePicker.Hours.HasValue || !this.SimulationTimePicker.Time.HasValue)
            {
                this.TimeInputError = true;
                ShowMessage("NoSimulationTimeSetText");
                return;
            }
            
            // Total in seconds: 1 h 2 min 5 s gives 5 + 120 + 3600 = 3725.
            timeSimulation.MaxSimulationTimeInSeconds = SimulationTimePicker.Seconds.Value + SimulationTimePicker.Minutes.Value * 60 + SimulationTimePicker.Hours.Value * 3600;
            
            if (!timeSimulation.IsExecutable)
            {
                // A missing time is reported only when the simulation both needs a maximum time
                // and got zero or less; otherwise the failure is reported as undefined signals.
                if(timeSimulation.MaxSimulationTimeInSeconds <= 0 && timeSimulation.NeedMaxSimulationTime)
                {
                    this.TimeInputError = true;
                    ShowMessage("NoSimulationTimeSetText");
                    return;
                }
                ShowMessage("UndefinedSignalsText");
                return;
            }

            // The duration is the time of the last returned scenario, so an empty result gives
            // zero.
            var scenarios = timeSimulation.ResetTimer();
            ScenarioDuration = scenarios.LastOrDefault()?.Time ?? TimeSpan.Zero;
            Scenarios = scenarios.Cast<Ralsavia.Model.Simulation.Scenario>().ToList();
            
            // Applies the current speed index, so +/- choices made before the calculation carry
            // over.
            timeSimulation.Speed = (decimal)_simulationSpeedArray[_speedIndex];

            TimeLeft = ScenarioDuration;

            // One slider mark per eventful scenario, in seconds: events at 2 s and 7.5 s give
            // marks at 2 and 7.5.
            DoubleCollection doubleCollection = new DoubleCollection();
            foreach (var scenario in timeSimulation.EventfulScenarios)
            {
                doubleCollection.Add(scenario.Time.TotalSeconds);
            }
            
            // The value slider mirrors this range through its ElementName bindings, so both
            // sliders share the same scale.
            TimeProgressHorizontalSlider.Minimum = 0;
            TimeProgressHorizontalSlider.Maximum = ScenarioDuration.TotalSeconds;
            TimeProgressHorizontalSlider.Ticks = doubleCollection;
            TimeProgressHorizontalSlider.Value = 0;
            // Only Next is enabled here; Previous waits for UpdateUIState once playback has moved
            // off the first scenario.
            NextTimeScenarioButton.IsEnabled = true;
            DurationSliderEnabled = true;
            UpdateScenarioInfo();
        }

        /// <summary>
        /// Start/Stop acts on the current status: Finished rewinds Tick to 0 and starts again,
        /// Running stops, Paused or Initialized starts. The new status arrives later through
        /// OnSimulationStateChanged.
        /// </summary>
        private void ButtonStartTimeSimulation_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation)
            {
                switch (SimulationStatus)
                {
                    case SimulationState.Completed:
                        timeSimulation.Tick = 0;
                        timeSimulation.StartSimulation();
                        break;
                    case SimulationState.Running:
                        timeSimulation.StopSimulation();
                        break;
                    case SimulationState.Paused:
                    case SimulationState.NotRunning:
                        timeSimulation.StartSimulation();
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the canvas's thread, where the
        /// dependency properties and buttons must be touched, before UpdateUIState reads the new
        /// status.
        /// </summary>
        private void OnSimulationStateChanged(SimulationState state)
        {
            this.DesignerCanvas.Dispatcher.Invoke(() =>
            {
                SimulationStatus = state;
                UpdateUIState();
            });
        }

        private void ButtonTimeScenarioReset_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation)
            {
                Scenarios.Clear();
                ScenarioDuration = TimeSpan.Zero;
                timeSimulation.StopSimulation();
                timeSimulation.ShowScenario(DefaultScenario);
                UpdateScenarioInfo();
            }
        }

        /// <summary>
        /// Jumps to the previous event; the position comes back through the tick callback.
        /// </summary>
        private void ButtonTimeScenarioPrev_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation)
            {
                timeSimulation.MoveToPreviousEvent();
            }
        }

        /// <summary>
        /// Jumps to the next event; the position comes back through the tick callback.
        /// </summary>
        private void ButtonTimeScenarioNext_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation)
            {
                timeSimulation.MoveToNextEvent();
            }
        }

        /// <summary>
        /// Moves both sliders to the scenario time and updates the elapsed and remaining texts.
        /// With a 30 s duration and a tick at 12.5 s, both sliders go to 12.5, DurationText becomes
        /// "0:00:12.5" and TimeLeft 17.5 s.
        /// </summary>
        private void OnSimulationTick(TimeScenario scenario)
        {
            if (CurrentSimulation is TimeSimulation simulation && scenario != null)
            {
                UpdateUIState();
                TimeProgressHorizontalSlider.Value = scenario.Time.TotalSeconds;
                TimeProgressValueHorizontalSlider.Value = scenario.Time.TotalSeconds;
                DurationText = scenario.Time.ToString("g");
                TimeLeft = ScenarioDuration - scenario.Time;
            }
        }

        /// <summary>
        /// Runs only when a thumb drag completes. It picks the first scenario whose time is at or
        /// after the slider value: with scenarios at 1, 2 and 3 s, a release at 1.4 s selects 2 s.
        /// A value past the last scenario selects nothing and leaves playback unchanged.
        /// </summary>
        private void OnSliderValueChanged(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation simulation)
            {
                TimeSpan time = TimeSpan.FromSeconds(TimeProgressHorizontalSlider.Value);
                var (result, index) = Scenarios.Cast<TimeScenario>()
                    .Select((x, n) => (x, n)).FirstOrDefault(x => x.x.Time >= time);
                if (result != null)
                {
                    simulation.SetScenario(result);
                }
            }
        }

        /// <summary>
        /// Works only in time mode and stops at index 0: 1 becomes 0.5, then 0.1, then stays.
        /// </summary>
        private void OnDecreaseSpeedButtonClick(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation && _speedIndex > 0)
            {
                _speedIndex--;
                SpeedText = _simulationSpeedArray[_speedIndex].ToString();
                timeSimulation.Speed = (decimal)_simulationSpeedArray[_speedIndex];
            }
        }
        /// <summary>
        /// Works only in time mode and stops at the last index: 1 becomes 5, then 10, then stays.
        /// </summary>
        private void OnIncreaseSpeedButtonClick(object sender, RoutedEventArgs e)
        {
            if (CurrentSimulation is TimeSimulation timeSimulation && _speedIndex < _simulationSpeedArray.Length-1)
            {
                _speedIndex++;
                SpeedText = _simulationSpeedArray[_speedIndex].ToString();
                timeSimulation.Speed = (decimal)_simulationSpeedArray[_speedIndex];
            }
        }

        /// <summary>
        /// Step buttons need a started run that is paused or finished: Next also needs a tick below
        /// the last index and Previous a tick above 0. With 10 scenarios, tick 9 disables Next and
        /// tick 0 disables Previous; speed buttons stay off while the status is Initialized.
        /// </summary>
        private void UpdateUIState()
        {
            if (CurrentSimulation is TimeSimulation simulation)
            {
                bool paused = SimulationStatus == SimulationState.Paused || SimulationStatus == SimulationState.Completed;
                bool inited = SimulationStatus != SimulationState.NotRunning;
                var timeScenario = simulation.CurrentScenario;
                NextTimeScenarioButton.IsEnabled = inited && (paused && timeScenario.Tick < Scenarios.Count - 1);
                PreviousTimeScenarioButton.IsEnabled = inited && (paused && timeScenario.Tick > 0);
                IncreaseSpeedButton.IsEnabled = inited;
                DecreaseSpeedButton.IsEnabled = inited;
            }
        }
        #endregion

        public bool HasInfiniteRunningItems
        {
            get
            {
                return _hasInfiniteRunningItems;
            }
            set
            {
                _hasInfiniteRunningItems = value;
                OnPropertyChanged("HasInfiniteRunningItems");
            }
        }

        /// <summary>
        /// Starts Visible; the constructor collapses it.
        /// </summary>
        private Visibility _buttonVisible = Visibility.Visible;
        public Visibility ButtonVisible
        {
            get => _buttonVisible;
            set
            {
                _buttonVisible = value;
                OnPropertyChanged(nameof(ButtonVisible));
            }
        }

        /// <summary>
        /// Sets the index from the combo selection, puts the canvas back into the scenario
        /// presenter and shows that scenario.
        /// </summary>
        private void ComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
            {
                return;
            }

            _scenarioCounter = comboBox.SelectedIndex;

            // The designerCanvas could be removed from the presenter
            this.ScenarioPresenter.Content = _canvas;

            ShowScenario();
        }

        /// <summary>
        /// After every left click over the canvas, the description is cleared first, then filled
        /// from the item under the mouse. For a function object it looks one level into the inner
        /// canvas and prefers the inner item; clicking empty space leaves the description empty.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (_canvas != null && _canvas.IsMouseOver)
            {
                ToolBoxItemInformationViewModel.ShowDescription(null, false);
                UIItem currentUIItem = _canvas.GetItemThatHasMouseOver();
                if (currentUIItem is UIFunctionObject)
                {
                    var internalItem = (currentUIItem as UIFunctionObject).DesignerCanvas.GetItemThatHasMouseOver();
                    if (internalItem != null)
                    {
                        currentUIItem = internalItem;
                    }
                }

                if (currentUIItem != null)
                {
                    ToolBoxItemInformationViewModel.ShowDescription(currentUIItem.ToolBoxItem, false);
                }
            }
        }


        /// <summary>
        /// Picks which of the three images the Tick button shows next; it stays within 0 to 2.
        /// </summary>
        private static int counter;
        private int _speedIndex;
        private readonly double[] _simulationSpeedArray;
        private bool _hasInfiniteRunningItems;
        private readonly String _title;

        /// <summary>
        /// Shows the overlay and cycles through three images: counter 0 loads Fake1 and becomes 1,
        /// 1 loads Fake2 and becomes 2, 2 loads Fake3 and becomes 0.
        /// </summary>
        private void ButtonTick_Click(object sender, RoutedEventArgs e)
        {
            ShowFakeImages = true;
            Uri image = new Uri($"pack://application:,,,/RALSAVIA;component/Resources/Fake{(counter+1)}.png", UriKind.Absolute);
            counter = (counter = counter+1) % 3;
            fakeImage.Source = new BitmapImage(image);
        }


        private void Window_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Shared by the pan toggles of all three tabs; it resets the cursor on the active viewer
        /// and clears the field directly, so no PropertyChanged is raised.
        /// </summary>
        private void EnablePanningButton_OnUnchecked(object sender, RoutedEventArgs e)
        {
            _scrollViewer.Cursor = Cursors.Arrow;
            this._isSimulationPanningEnabled = false;
        }

        /// <summary>
        /// Shows the open hand on the active tab's viewer; the grab cursor appears only when a drag
        /// starts in the mouse-down handler.
        /// </summary>
        private void EnablePanningButton_OnChecked(object sender, RoutedEventArgs e)
        {
            Cursor moveCursor =
                Utils.GetCursor("hand_normal.cur");
            _scrollViewer.Cursor = moveCursor;
            this._isSimulationPanningEnabled = true;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is given; the callers
        /// here pass their names explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
