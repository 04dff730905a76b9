/*
 * Edits the point table of a UIStepwiseLinearConversion item and keeps the item, the grid and a
 * chart in step. Setting Item loads the quantity lists and copies the item's DataPoints into
 * Values, the grid's rows, then builds one delete button per row and the chart. When the panel
 * becomes visible, a deferred callback selects the item's current quantities and units, which
 * fills the unit lists. Cell edits, row moves, deletions and combo selections write back to Item
 * and end in OnValueChanged, which refreshes headers and chart, marks the project unsaved,
 * revalidates it and notifies the parent canvas. Preview mouse handlers mark events handled so
 * pointer moves inside the panel stay in the panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.Units;
using Ixrano.Units.Interface;
using Action = System.Action;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixrano.RALSAVIA.Logic
{
    public partial class StepwiseLinearConversionSettings : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The show-settings toggle from the item's template, looked up again on each visibility
        /// change and on OK.
        /// </summary>
        private ToggleButton _toggleButton;
        /// <summary>
        /// Axis title for the chart's X axis. It starts as the input unit's Name and is replaced by
        /// the presentation name in UpdateInputPresentations; CreateChartSeries reads it.
        /// </summary>
        private string _xValueName = string.Empty;
        private string _yValueName = string.Empty;
        /// <summary>
        /// Maps each standard quantity to its display name, ordered by that name. The XAML binds
        /// Key as the selected value and Value as the shown text.
        /// </summary>
        private Dictionary<PhysicalQuantity, string> _inputQuantitiesDictionary;
        /// <summary>
        /// Rebuilt by PopulateUnitlist each time the input quantity selection changes.
        /// </summary>
        private Dictionary<Unit, string> _inputUnitsDictionary;
        private Dictionary<PhysicalQuantity, string> _outputQuantitiesDictionary;
        private Dictionary<Unit, string> _outputUnitsDictionary;
        /// <summary>
        /// Cached unit label from the item's template, found again on every presentation update.
        /// </summary>
        private TextBlock _inputUnitTextBlock;
        private TextBlock _outputUnitTextBlock;
        /// <summary>
        /// Lowercased text typed into the input quantity box, read by InputQuantityFilter.
        /// </summary>
        private string _inputQuantitySearchText;
        private string _outputQuantitySearchText;
        private string _inputUnitSearchText;
        private string _outputUnitSearchText;        
        /// <summary>
        /// Set by a move button's PreviewMouseDown so that the next MouseDown on the panel does not
        /// clear the grid selection that the move needs.
        /// </summary>
        private bool _buttonClicked;
        private bool _restoringSelection;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Binding the property directly goes through SetValue and skips the CLR setter, so
        /// InitializeSettings only runs when Item is set through the property.
        /// </summary>
        public static readonly DependencyProperty ItemProperty = DependencyProperty.Register(nameof(Item), typeof(UIStepwiseLinearConversion), typeof(StepwiseLinearConversionSettings), new UIPropertyMetadata(null));

        /// <summary>
        /// Item is assigned before Project, so anything reached from InitializeSettings
        /// (UpdateButtons, CreateChartControl) must not use Project.
        /// </summary>
        public StepwiseLinearConversionSettings(Project project, DesignerCanvas parent, UIStepwiseLinearConversion stepwiseLinearConversionItem)
        {
            InitializeComponent();

            // The grid's ItemsSource binding to Values resolves against this control.
            this.DataContext = this;

            this.ParentCanvas = parent;
            this.Item = stepwiseLinearConversionItem;
            this.Project = project;

            // A very high Z index keeps the panel drawn above sibling elements on the canvas.
            Panel.SetZIndex(this, 10000000);

            this.IsVisibleChanged += Settings_IsVisibleChanged;
            // Grid and combo boxes get the preview move handler so moves over them are handled
            // before reaching the designer item.
            this.GridTable.PreviewMouseMove += Settings_PreviewMouseMove;
            this.GridTable.PreviewMouseUp += Settings_PreviewMouseUp;
            this.InputQuantityComboBox.PreviewMouseMove += Settings_PreviewMouseMove;
            this.InputUnitComboBox.PreviewMouseMove += Settings_PreviewMouseMove;
            this.OutputQuantityComboBox.PreviewMouseMove += Settings_PreviewMouseMove;
            this.OutputUnitComboBox.PreviewMouseMove += Settings_PreviewMouseMove;
            // Both move buttons share one PreviewMouseDown handler that only sets _buttonClicked.
            this.MoveUpButton.PreviewMouseDown += MoveButton_PreviewMouseDown;
            this.MoveDownButton.PreviewMouseDown += MoveButton_PreviewMouseDown;
            this.MouseDown += Settings_MouseDown;

            _buttonClicked = false;
        }

        public Project Project { get; }

        public DesignerCanvas ParentCanvas { get; }

        /// <summary>
        /// The grid's rows. Item.DataPoints is rebuilt from this collection, in table order, after
        /// edits and moves.
        /// </summary>
        public ObservableCollection<StepwiseLinearConversionValue> Values { get; set; }

        /// <summary>
        /// One table row. Both values are int, so the cell edit handler stores 0 for any text that
        /// does not parse as an integer.
        /// </summary>
        public class StepwiseLinearConversionValue
        {
            public int XValue { get; set; }
            public int YValue { get; set; }
        }

        public UIStepwiseLinearConversion Item
        {
            get { return (UIStepwiseLinearConversion)this.GetValue(ItemProperty); }
            set
            {
                this.SetValue(ItemProperty, value);
                // Every assignment rebuilds the lists, rows, buttons and chart from the new item.
                InitializeSettings();
            }
        }

        /// <summary>
        /// The two quantity dictionaries are built separately so each combo has its own collection
        /// instance and therefore its own default view; the KeyUp filters then narrow one box
        /// without narrowing the other.
        /// </summary>
        private void InitializeSettings()
        {
            if (Item != null)
            {
                _inputQuantitiesDictionary = UnitManager.StandardQuantities.OrderBy(x => UnitManager.GetPresentationName(x)).ToDictionary(x => x, x => UnitManager.GetPresentationName(x));
                _outputQuantitiesDictionary = UnitManager.StandardQuantities.OrderBy(x => UnitManager.GetPresentationName(x)).ToDictionary(x => x, x => UnitManager.GetPresentationName(x));
                if (_inputQuantitiesDictionary.Any())
                {
                    InputQuantityComboBox.ItemsSource = _inputQuantitiesDictionary;

                }

                if (_outputQuantitiesDictionary.Any())
                {
                    OutputQuantityComboBox.ItemsSource = _outputQuantitiesDictionary;

                }

                // Reads the units' Name without a null check, so the item must have both units set
                // when it is assigned.
                _xValueName = Item.InputUnit.Name;
                _yValueName = Item.OutputUnit.Name;
                
                this.GridTable.Columns[0].Header = _xValueName;
                this.GridTable.Columns[1].Header = _yValueName;

                // A new collection replaces the old one, so rows from a previous item never mix
                // in.
                this.Values = new ObservableCollection<StepwiseLinearConversionValue>();
                if (this.Item.DataPoints.Count > 0)
                {
                    // The counter always equals the current count, so each Insert appends and the
                    // stored point order is kept.
                    var insertCounter = 0;
                    foreach (var point in this.Item.DataPoints)
                    {
                        this.Values.Insert(insertCounter, new StepwiseLinearConversionValue { XValue = point.Item1, YValue = point.Item2 });
                        insertCounter++;
                    }
                }
                else
                {
                    // With no stored points the table starts with two zero rows; DataPoints stays
                    // empty until the first edit or refresh.
                    this.Values.Add(new StepwiseLinearConversionValue{ XValue = 0, YValue = 0 });
                    this.Values.Add(new StepwiseLinearConversionValue { XValue = 0, YValue = 0 });
                }

                if (this.Values.Count > 0)
                {
                    this.UpdateButtons();
                    this.CreateChartControl();
                }
            }
        }

        /// <summary>
        /// Mirrors the toggle's checked state into Item.SettingsVisible on every visibility change,
        /// then on becoming visible restores the combo selections from the item.
        /// </summary>
        private void Settings_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this._toggleButton = Item.Template.FindName("PART_ShowSettingsButton", Item) as ToggleButton;
            if (this._toggleButton != null && this._toggleButton.IsChecked == true)
            {
                Item.SettingsVisible = true;
            }
            else
            {
                Item.SettingsVisible = false;
            }

            if ((bool)e.NewValue)
            {
                // Deferred to ContextIdle so the combo boxes and their lists are ready before
                // their values are set.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
                {
                    _restoringSelection = true;
                    if (Item.InputUnit != null)
                    {

                        // The dictionary indexer throws KeyNotFoundException if the unit's
                        // quantity is not among the standard quantities.
                        this.InputQuantityComboBox.Text = _inputQuantitiesDictionary[Item.InputUnit.PhysicalQuantity];
                        // Setting SelectedValue raises QuantityComboBox_SelectionChanged, which
                        // already calls PopulateUnitlist and OnValueChanged before the explicit
                        // call below.
                        this.InputQuantityComboBox.SelectedValue = Item.InputUnit.PhysicalQuantity;
                        

                        if (this.InputQuantityComboBox.SelectedValue != null)
                        {
                            var selectedPhysicalQuantity = this.InputQuantityComboBox.SelectedValue as PhysicalQuantity;
                            // PopulateUnitlist only resets the unit to the base unit when the
                            // connector's unit is missing or of another quantity, so a stored unit
                            // of the same quantity survives and the next line can reselect it.
                            PopulateUnitlist(selectedPhysicalQuantity, this.InputQuantityComboBox.Name);

                            this.InputUnitComboBox.SelectedValue = Item.InputUnit;
                            
                            UpdateInputPresentations();
                        }
                    }

                    if (Item.OutputUnit != null)
                    {
                        this.OutputQuantityComboBox.Text = _outputQuantitiesDictionary[Item.OutputUnit.PhysicalQuantity];
                        this.OutputQuantityComboBox.SelectedValue = Item.OutputUnit.PhysicalQuantity;
                        
                        if (this.OutputQuantityComboBox.SelectedValue != null)
                        {
                            var selectedPhysicalQuantity = this.OutputQuantityComboBox.SelectedValue as PhysicalQuantity;
                            this.PopulateUnitlist(selectedPhysicalQuantity, this.OutputQuantityComboBox.Name);

                            this.OutputUnitComboBox.SelectedValue = Item.OutputUnit;
                            
                            this.UpdateOutputPresentations();
                        }
                    }
                    _restoringSelection = false;
                }));
            }
        }

        /// <summary>
        /// Marks every mouse move handled except a left-button drag that starts on a Border; that
        /// one bubbles on, so dragging the panel's frame still reaches the parent.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Stop from moving designer item
            if (Mouse.LeftButton == MouseButtonState.Pressed && e.OriginalSource is Border)
            {
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handling the preview move stops the matching MouseMove from being raised; a left-button
        /// drag inside a ScrollBar is let through so the scroll thumb can still be dragged.
        /// </summary>
        public void Settings_PreviewMouseMove(object sender, RoutedEventArgs e)
        {
            this.Opacity = 1;
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // A ScrollViewer source itself is handled; only sources that sit inside a
                // ScrollBar are passed on.
                if (!e.OriginalSource.GetType().Equals(typeof(ScrollViewer)))
                {
                    // If scrollbar, return without handling the event
                    var scrollBar = FindVisualParent<ScrollBar>(e.OriginalSource as DependencyObject);
                    if(scrollBar != null)
                    {
                        return;
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Walks up the visual tree from the parent of obj, so obj itself never matches. Types are
        /// compared exactly, so a subclass of parentItem is not found. Returns null at the root,
        /// and VisualTreeHelper.GetParent throws on a null obj.
        /// </summary>
        private parentItem FindVisualParent<parentItem>(DependencyObject obj) where parentItem : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(obj);

            while (parentObject != null && !parentObject.GetType().Equals(typeof(parentItem)))
            {
                parentObject = VisualTreeHelper.GetParent(parentObject);
            }

            return parentObject as parentItem;
        }

        /// <summary>
        /// Clicking panel space clears the grid selection. A move-button press sets the flag in its
        /// preview event, which runs first, so that one MouseDown only resets the flag and the
        /// selected row stays selected.
        /// </summary>
        public void Settings_MouseDown(object sender, RoutedEventArgs e)
        {
            if (_buttonClicked)
            {
                _buttonClicked = false;
            }
            else
            {
                if (this.GridTable.SelectedItems.Count > 0)
                {
                    this.GridTable.UnselectAll();
                }
            }
        }

        public void MoveButton_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            _buttonClicked = true;
        }

        /// <summary>
        /// A mouse-up on the grid starts editing the current cell at once, unless the item is
        /// expanded.
        /// </summary>
        public void Settings_PreviewMouseUp(object sender, RoutedEventArgs e)
        {
            // The sender's Name is compared with the grid's, so this only reacts when the grid
            // raised the event.
            if (sender is DependencyObject control && control.GetValue(NameProperty) as string == GridTable.Name)
            {
                if (Item.IsExpanded)
                {
                    return;
                }
                GridTable.BeginEdit();
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            // Scrolls by the raw wheel Delta, so a positive delta moves up, and marks the event
            // handled so the wheel does not reach the grid or any parent.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// On a left press, the typed text is kept but the selection is cleared and the text
        /// selected so the user can type over it. Clearing a selection raises SelectionChanged with
        /// a null value: PopulateUnitlist then does nothing, units stay, and OnValueChanged still
        /// runs.
        /// </summary>
        private void ComboBox_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null)
                {
                    string text = comboBox.Text;
                    comboBox.SelectedItem = null;
                    comboBox.Text = text;
                    (comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox)?.SelectAll();
                }
            }
        }

        /// <summary>
        /// Same reset as on press, and the release is marked handled so it goes no further.
        /// </summary>
        private void ComboBox_MouseUp(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                string text = comboBox.Text;
                comboBox.SelectedItem = null;
                comboBox.Text = text;
                (comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox)?.SelectAll();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Called after every change, so the chart is always rebuilt from scratch: old data is
        /// released first, then fresh ChartData and fixed margins and scatter type are set before
        /// the series.
        /// </summary>
        private void CreateChartControl()
        {
            if (StepwiseLinearConversionChartViewer.ChartData != null && StepwiseLinearConversionChartViewer.ChartData.Count > 0)
            {
                StepwiseLinearConversionChartViewer.ReleaseChartData();
            }

            this.StepwiseLinearConversionChartViewer.ChartData = new ChartData();
            this.StepwiseLinearConversionChartViewer.LeftMargin = new GridLength(20);
            this.StepwiseLinearConversionChartViewer.RightMargin = new GridLength(40);
            this.StepwiseLinearConversionChartViewer.Type = ChartViewer.ChartType.Scatter;

            this.CreateChartSeries();
        }

        /// <summary>
        /// Returns early on an empty table, leaving ChartData without Data. Points are sorted by X
        /// so the plotted line follows X order whatever the table order. Example rows
        /// (5,10),(0,0),(15,40): Y grid 2, X grid 1, Y range -1 to 42, X range -1 to 16.
        /// </summary>
        private void CreateChartSeries()
        {           
            var chartSeriesValues = new ObservableCollection<List<double>>();

            // Check if there is any value, otherwise there is no chart
            if (this.Values.Count < 1)
            {
                return;
            }

            double xMax = this.Values.Max(x => x.XValue);
            double xMin = this.Values.Min(x => x.XValue);
            double yMax = this.Values.Max(y => y.YValue);
            double yMin = this.Values.Min(y => y.YValue);

            // Each point becomes a two-element list of X then Y as doubles, the shape the series
            // Values expects.
            foreach (var kv in this.Values.OrderBy(x => x.XValue))
            {
                var list = new List<double>();
                var x = kv.XValue;
                var y = kv.YValue;
               
                list.Add(Convert.ToDouble(x));
                list.Add(Convert.ToDouble(y));
                chartSeriesValues.Add(list);
            }

            var YGridSize = this.GetYGridSize(yMax, yMin);
            var XGridSize = this.GetXGridSize(xMax, xMin);
            this.StepwiseLinearConversionChartViewer.XGridSize = XGridSize;
            this.StepwiseLinearConversionChartViewer.YGridSize = YGridSize;

            // Y starts 2% of the span below the lowest value, rounded down, and ends one grid step
            // above the highest, rounded up. With yMin 0 and yMax 40: floor(-0.8) = -1 and
            // ceil(42) = 42.
            this.StepwiseLinearConversionChartViewer.YMinValue = Math.Floor(yMin - Math.Abs((yMax - yMin) * 0.02));
            this.StepwiseLinearConversionChartViewer.YMaxValue = Math.Ceiling(yMax + YGridSize);
            // X gets one grid step of padding on each side: xMin 0, xMax 15 and grid 1 give -1 to
            // 16.
            this.StepwiseLinearConversionChartViewer.XMinValue = xMin - XGridSize;
            this.StepwiseLinearConversionChartViewer.XMaxValue = Math.Ceiling(xMax) + XGridSize;

            this.StepwiseLinearConversionChartViewer.UpdateAxes();
            this.StepwiseLinearConversionChartViewer.XAxisValueRotation = 45;
            this.StepwiseLinearConversionChartViewer.ShowGrid = true;

            var legendText = string.Empty;

            // The single series is drawn in coral with a 2-on, 4-off dash pattern and an empty
            // legend text.
            this.StepwiseLinearConversionChartViewer.ChartData.Data = this.CreateChartSerie("StepWiseLinearConversionSeries", chartSeriesValues, legendText, Brushes.Coral, new DoubleCollection { 2, 4 });
            this.StepwiseLinearConversionChartViewer.XAxisTitleText = _xValueName;
            this.StepwiseLinearConversionChartViewer.YAxisTitleText = _yValueName;
            this.StepwiseLinearConversionChartViewer.YAxisTitleRotation = 270;
        }

        /// <summary>
        /// Packs the points and styling into one scatter series with line thickness and point size
        /// both 2.
        /// </summary>
        private ChartSerie CreateChartSerie(string serieId, ObservableCollection<List<double>> chartValues, string legendText, Brush serieColor, DoubleCollection lineStyle)
        {
            var data = new ChartSerie
            {
                SerieId = serieId,
                LineThickness = 2,
                Type = ChartViewer.ChartType.Scatter,
                Values = chartValues,
                SerieFirstColor = serieColor,
                SerieValueLineStyle = lineStyle,
                ValueSize = 2.0,
            };

            return data;
        }

        /// <summary>
        /// Aims for about 15 grid lines over the rounded X span. Convert.ToInt32 rounds to even, so
        /// 37.5 becomes 38 and 2.5 becomes 2. A span of 100 gives 6.67, then 7; a span of 0 gives
        /// 0, raised to the minimum of 1.
        /// </summary>
        private int GetXGridSize(double xMax, double xMin)
        {
            var xGridSize = Convert.ToInt32((Math.Ceiling(xMax) - Math.Floor(xMin)) / 15);
            if (xGridSize <= 1)
            {
                xGridSize = 1;
            }

            return xGridSize;
        }

        /// <summary>
        /// For spans up to 15 the step is 1. For larger spans it starts at span/15, truncated, and
        /// counts up to the first divisor of axisMax; it accepts that divisor if it is not axisMax
        /// itself and leaves at least 10 steps, otherwise it grows axisMax by one and tries again.
        /// Span 100: 6, 7, 8, 9 fail, 10 divides and gives 10 steps, so 10. Span 37: prime, so 37
        /// is rejected; 38 takes 2 with 19 steps.
        /// </summary>
        private int GetYGridSize(double yMax, double yMin)
        {
            double gridSize = ((Math.Ceiling(yMax) - Math.Floor(yMin)) / 15);

            if (gridSize > 1.0)
            {
                int offset = 1;
                int axisMax = (int)(Math.Ceiling(yMax) - Math.Floor(yMin));

                // The loop always ends: once axisMax reaches a multiple of the starting offset,
                // that offset divides it with a quotient of at least 15.
                while (true)
                {
                    offset = (int)gridSize;
                    for (; axisMax % offset != 0; offset++)
                    {
                    }

                    if (axisMax != offset && axisMax / offset >= 10)
                    {
                        break;
                    }
                    else
                    {
                        axisMax++;
                    }
                }
                gridSize = offset;
            }
            else
            {
                gridSize = 1;
            }
            return Convert.ToInt32(gridSize);
        }

        private void ValueDataGrid_OnSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(DataGridCell))
            {
                DataGrid grid = (DataGrid)sender;
                grid.BeginEdit(e);
            }
        }

        /// <summary>
        /// Parses the editor's own text rather than the bound value, so empty or non-integer text
        /// such as "12.5" stores 0. Afterwards the whole table, in table order, is written back to
        /// DataPoints.
        /// </summary>
        private void ValueDataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }
            TextBox textBox = e.EditingElement as TextBox;
            var index = e.Row.GetIndex();
            int holder;
            if (textBox != null)
            {
                // If the row object is null, a zero row is inserted at that index before the value
                // is written.
                if(Values[index] == null)
                {
                    Values.Insert(index, new StepwiseLinearConversionValue { XValue = 0, YValue = 0 });
                }

                // DisplayIndex picks the field: column 0 is X and column 1 is Y. Column reordering
                // is off, so these stay fixed.
                if(e.Column.DisplayIndex == 0)
                {
                    Values[index].XValue = int.TryParse(textBox.Text, out holder) ? holder : 0;
                }
                else if (e.Column.DisplayIndex == 1)
                {
                    Values[index].YValue = int.TryParse(textBox.Text, out holder) ? holder : 0;
                }

                Item.DataPoints = Values.Select(x => (x.XValue, x.YValue)).ToList();
                // The chart is built here and again inside OnValueChanged, which also marks the
                // project unsaved.
                CreateChartControl();
                OnValueChanged();
            }
        }

        /// <summary>
        /// The sender's Name selects which unit list to refill from the newly selected quantity.
        /// OnValueChanged runs on every selection change, including a cleared selection.
        /// </summary>
        private void QuantityComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as DependencyObject;
            if (comboBox != null)
            {
                string name = comboBox.GetValue(NameProperty) as string;
                if (name == "InputQuantityComboBox")
                {
                    var selectedPhysicalQuantity = this.InputQuantityComboBox.SelectedValue as PhysicalQuantity;
                    this.PopulateUnitlist(selectedPhysicalQuantity, name);
                }
                else if (name == "OutputQuantityComboBox")
                {
                    var selectedPhysicalQuantity = this.OutputQuantityComboBox.SelectedValue as PhysicalQuantity;
                    this.PopulateUnitlist(selectedPhysicalQuantity, name);
                }
            }
            OnValueChanged();
        }
        
        /// <summary>
        /// A unit is written to Item only when an actual Unit is selected; a cleared selection
        /// keeps the item's previous unit.
        /// </summary>
        private void UnitComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as DependencyObject;
            if (comboBox != null)
            {
                var comboBoxName = comboBox.GetValue(NameProperty) as string;

                if (comboBoxName == "InputUnitComboBox")
                {
                    if (Item != null && this.InputUnitComboBox.SelectedValue != null)
                    {
                        var selectedUnit = this.InputUnitComboBox.SelectedValue as Unit;
                        if (selectedUnit != null)
                        {
                            Item.InputUnit = selectedUnit; 
                        }
                    }
                }
                else if (comboBoxName == "OutputUnitComboBox")
                {
                    if (Item != null && this.OutputUnitComboBox.SelectedValue != null)
                    {
                        var selectedUnit = this.OutputUnitComboBox.SelectedValue as Unit;
                        if (selectedUnit != null)
                        {
                            Item.OutputUnit = selectedUnit; 
                        }
                    }
                }
                // Also runs after the branches, so the presentation update copies the combo's unit
                // into Item again.
                OnValueChanged();
            }
        }

        /// <summary>
        /// The branch is chosen by the combo name, and it is guarded by that combo's SelectedValue
        /// rather than by selectedQuantity. Units are listed in ascending Factor with duplicates
        /// skipped.
        /// </summary>
        private void PopulateUnitlist(PhysicalQuantity selectedQuantity, string selectedComboBox)
        {
            if (selectedComboBox == "InputQuantityComboBox")
            {
                if (this.InputQuantityComboBox.SelectedValue != null)
                {
                    var units = this.Project.UnitSystem.GetUnits(selectedQuantity);
                    var baseUnit = UnitManager.GetBaseUnit(selectedQuantity, null);
                    // The dictionary field is replaced before the null check, so when GetUnits
                    // returns null the combo keeps its previous ItemsSource.
                    _inputUnitsDictionary = new Dictionary<Unit, string>();

                    if (units == null)
                    {
                        return;
                    }

                    foreach (var unit in units.OrderBy(x => x.Factor))
                    {
                        if (!_inputUnitsDictionary.ContainsKey(unit))
                        {
                            _inputUnitsDictionary.Add(unit, UnitManager.GetPresentationName(unit));
                        }
                    }

                    if (_inputUnitsDictionary.Count > 0)
                    {
                        InputUnitComboBox.ItemsSource = _inputUnitsDictionary;
                    }

                    // Only index 0 is read, so the item needs at least one input connector. The
                    // unit falls back to the quantity's base unit when the connector has no unit
                    // or one of another quantity.
                    if (Item.InputConnectors[0].Unit == null || Item.InputConnectors[0].Unit.PhysicalQuantity != selectedQuantity)
                    {
                        // The chained assignment sets Item.InputUnit first and then selects the
                        // same unit, which raises UnitComboBox_SelectionChanged.
                        InputUnitComboBox.SelectedValue = Item.InputUnit = baseUnit;
                    }
                }
            }
            else if (selectedComboBox == "OutputQuantityComboBox")
            {
                if (OutputQuantityComboBox.SelectedValue != null)
                {
                    var units = this.Project.UnitSystem.GetUnits(selectedQuantity);
                    var baseUnit = UnitManager.GetBaseUnit(selectedQuantity, null);
                    _outputUnitsDictionary = new Dictionary<Unit, string>();

                    if (units == null)
                    {
                        return;
                    }

                    foreach (var unit in units.OrderBy(x => x.Factor))
                    {
                        if (!_outputUnitsDictionary.ContainsKey(unit))
                        {
                            _outputUnitsDictionary.Add(unit, UnitManager.GetPresentationName(unit));
                        }
                    }

                    if (_outputUnitsDictionary.Count > 0)
                    {
                        OutputUnitComboBox.ItemsSource = _outputUnitsDictionary;
                    }

                    if (Item.OutputConnectors[0].Unit == null || Item.OutputConnectors[0].Unit.PhysicalQuantity != selectedQuantity)
                    {
                        // Same fallback for the output side, driven by the first output connector.
                        OutputUnitComboBox.SelectedValue = Item.OutputUnit = baseUnit;
                    }
                }
            }
        }

        /// <summary>
        /// Reads Item.Template before the null check, so Item must be set. The combo's unit is
        /// always copied into Item; the label, grid header and X title only change when the
        /// template has an InputUnitText block.
        /// </summary>
        private void UpdateInputPresentations()
        {
            _inputUnitTextBlock = Item.Template.FindName("InputUnitText", Item) as TextBlock;
            if (Item != null && this.InputUnitComboBox.SelectedValue != null)
            {
                Item.InputUnit = this.InputUnitComboBox.SelectedValue as Unit;
                if (Item.InputUnit != null && _inputUnitTextBlock != null)
                {
                    _inputUnitTextBlock.Text = UnitManager.GetPresentationName(Item.InputUnit);
                    this.GridTable.Columns[0].Header = UnitManager.GetPresentationName(Item.InputUnit);
                    _xValueName = UnitManager.GetPresentationName(Item.InputUnit);
                }
            }
        }

        /// <summary>
        /// Output counterpart: requires Item, copies the combo's unit into Item, and updates the
        /// OutputUnitText label, the second column header and the Y title.
        /// </summary>
        private void UpdateOutputPresentations()
        {
            _outputUnitTextBlock = Item.Template.FindName("OutputUnitText", Item) as TextBlock;
            if (Item != null && this.OutputUnitComboBox.SelectedValue != null)
            {
                Item.OutputUnit = this.OutputUnitComboBox.SelectedValue as Unit;
                if (Item.OutputUnit != null && _outputUnitTextBlock != null)
                {
                    _outputUnitTextBlock.Text = UnitManager.GetPresentationName(Item.OutputUnit);
                    this.GridTable.Columns[1].Header = UnitManager.GetPresentationName(Item.OutputUnit);
                    _yValueName = UnitManager.GetPresentationName(Item.OutputUnit);
                }
            }
        }

        /// <summary>
        /// With an empty table the toggle can be checked while the chart stays collapsed.
        /// </summary>
        private void ShowChart(object sender, RoutedEventArgs e)
        {
            // Only show if there is any data
            if (this.Values.Count > 0)
            {
                this.StepwiseLinearConversionChartViewer.Visibility = Visibility.Visible;
            }
        }
        
        private void HideChart(object sender, RoutedEventArgs e)
        {
            this.StepwiseLinearConversionChartViewer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Return is ignored so Enter can commit the highlighted entry. Any other key clears the
        /// selection, which raises SelectionChanged, and opens the drop-down for the typed search.
        /// </summary>
        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                return;
            }

            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedItem = null;
                comboBox.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Runs after the key has changed the text. Assigning Filter refreshes the view, so the
        /// list narrows on every key release.
        /// </summary>
        private void InputQuantityComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.InputQuantityComboBox.IsDropDownOpen = true;
            this._inputQuantitySearchText = this.InputQuantityComboBox.Text.ToLowerInvariant();
            if (this.InputQuantityComboBox.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(this.InputQuantityComboBox.ItemsSource);
                view.Filter = this.InputQuantityFilter;
            }
        }

        /// <summary>
        /// Empty search text shows every entry. Otherwise it is a case-insensitive substring match
        /// on the trimmed display name, so typing "em" keeps every name containing "em".
        /// </summary>
        private bool InputQuantityFilter(object item)
        {
            if (string.IsNullOrEmpty(this._inputQuantitySearchText))
            {
                return true;
            }

            var quantityItem = (KeyValuePair<PhysicalQuantity, string>)item;
            return quantityItem.Value.Trim().ToLowerInvariant().Contains(this._inputQuantitySearchText);
        }

        /// <summary>
        /// Same drop-down and filter refresh as the input quantity box, using the output quantity
        /// list.
        /// </summary>
        private void OutputQuantityComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.OutputQuantityComboBox.IsDropDownOpen = true;
            this._outputQuantitySearchText = this.OutputQuantityComboBox.Text.ToLowerInvariant();
            if (this.OutputQuantityComboBox.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(this.OutputQuantityComboBox.ItemsSource);
                view.Filter = this.OutputQuantityFilter;
            }
        }

        private bool OutputQuantityFilter(object item)
        {
            if (string.IsNullOrEmpty(this._outputQuantitySearchText))
            {
                return true;
            }

            var quantityItem = (KeyValuePair<PhysicalQuantity, string>)item;
            return quantityItem.Value.Trim().ToLowerInvariant().Contains(this._outputQuantitySearchText);
        }

        /// <summary>
        /// Same pattern for the input unit list; the filter casts entries to Unit pairs.
        /// </summary>
        private void InputUnitComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.InputUnitComboBox.IsDropDownOpen = true;
            this._inputUnitSearchText = this.InputUnitComboBox.Text.ToLowerInvariant();
            if (this.InputUnitComboBox.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(this.InputUnitComboBox.ItemsSource);
                view.Filter = this.InputUnitFilter;
            }
        }

        private bool InputUnitFilter(object item)
        {
            if (string.IsNullOrEmpty(this._inputUnitSearchText))
            {
                return true;
            }

            var unitItem = (KeyValuePair<Unit, string>)item;
            return unitItem.Value.Trim().ToLowerInvariant().Contains(this._inputUnitSearchText);
        }

        /// <summary>
        /// Same pattern for the output unit list.
        /// </summary>
        private void OutputUnitComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.OutputUnitComboBox.IsDropDownOpen = true;
            this._outputUnitSearchText = this.OutputUnitComboBox.Text.ToLowerInvariant();
            if (this.OutputUnitComboBox.ItemsSource != null)
            {
                var view = CollectionViewSource.GetDefaultView(this.OutputUnitComboBox.ItemsSource);
                view.Filter = this.OutputUnitFilter;
            }
        }

        private bool OutputUnitFilter(object item)
        {
            if (string.IsNullOrEmpty(this._outputUnitSearchText))
            {
                return true;
            }

            var unitItem = (KeyValuePair<Unit, string>)item;
            return unitItem.Value.Trim().ToLowerInvariant().Contains(this._outputUnitSearchText);
        }

        /// <summary>
        /// Only unchecks the item's show-settings toggle. No values are written here, because edits
        /// reach Item as they happen.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this._toggleButton = Item.Template.FindName("PART_ShowSettingsButton", Item) as ToggleButton;
            if (this._toggleButton != null)
            {
                this._toggleButton.IsChecked = false;
            }
        }

        /// <summary>
        /// Presentations are updated first because CreateChartSeries reads the axis titles they
        /// set; the project flag, validation and canvas update come after, so they see the new
        /// units and points.
        /// </summary>
        private void OnValueChanged()
        {
            UpdateInputPresentations();
            UpdateOutputPresentations();
            CreateChartControl();

            if (_restoringSelection)
            {
                return;
            }

            this.Project.HasUnsavedChanges = true;
            this.Project.ValidateProject();
            this.ParentCanvas.SchemaChanged(Operation.Update, this.Item);
        }

        /// <summary>
        /// The check runs before the add, so the table stops at 33 rows: at 32 a row is added, at
        /// 33 it is refused. The new zero row is written to DataPoints, then OnValueChanged runs.
        /// </summary>
        private void AddRowButton_OnClick(object sender, RoutedEventArgs e)
        {
            if(this.GridTable.Items.Count > 32)
            {
                return;
            }
            this.Values.Add(new StepwiseLinearConversionValue { XValue = 0, YValue = 0 });
            this.RefreshValues();
            this.UpdateButtons();
            OnValueChanged();
        }

        /// <summary>
        /// The row index comes from the button name set by UpdateButtons, so "Button3" removes the
        /// fourth row. The guard ignores indexes 0 and 1, so the first two rows cannot be removed.
        /// </summary>
        private void DeleteRowButton_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if(button != null)
            {
                var buttonName = button.Name;
                if (!string.IsNullOrEmpty(buttonName))
                {
                    int index = int.Parse(buttonName.Replace("Button", ""));
                    if(index > 1 && index <= this.Values.Count)
                    {
                        this.Values.RemoveAt(index);
                        this.CreateChartControl();
                        this.RefreshValues();
                        this.UpdateButtons();

                        if (Values.Count == 0)
                        {
                            // Graph needs to go away when there are no more rows to display
                            this.StepwiseLinearConversionChartViewer.Visibility = Visibility.Collapsed;
                            this.ToggleChartButton.IsChecked = false;
                        }
                        OnValueChanged();
                    }
                }
            }
          
        }

        /// <summary>
        /// Rebuilds one delete button per row after each row-count change so that the names, and
        /// the indexes parsed from them, match the current rows.
        /// </summary>
        public void UpdateButtons()
        {
            this.ButtonStackPanel.Children.Clear();
            for(int i = 0; i < this.Values.Count; i++)
            {
                Button button = new Button();
                button.Content = "X";
                button.Name = "Button" + i;
                button.MinWidth = 20;
                button.FontFamily = new FontFamily("Tahoma");
                button.FontSize = 8;
                // The first button gets a 24-unit top margin and the rest 4, which spaces the
                // column of buttons against the grid's header and rows.
                if(i == 0)
                {
                    button.Margin = new Thickness(2, 24, 4, 2);
                }
                else
                {
                    button.Margin = new Thickness(2, 4, 4, 2);
                }
                button.Click += DeleteRowButton_OnClick;

                this.ButtonStackPanel.Children.Add(button);
            }

            // A single row cannot move, so both move buttons are hidden; with two or more rows
            // they are shown only while the item is not expanded, otherwise their visibility is
            // left unchanged.
            if (this.Values.Count <= 1)
            {
                this.MoveDownButton.Visibility = Visibility.Hidden;
                this.MoveUpButton.Visibility = Visibility.Hidden;
            }
            else
            {
                if (!Item.IsExpanded)
                {
                    this.MoveDownButton.Visibility = Visibility.Visible;
                    this.MoveUpButton.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Writes the rows back as (X, Y) tuples in table order, then refreshes the grid's view so
        /// it shows the new order.
        /// </summary>
        private void RefreshValues()
        {
            Item.DataPoints = this.Values.Select(x => (x.XValue, x.YValue)).ToList();

            CollectionViewSource.GetDefaultView(GridTable.ItemsSource).Refresh();
        }

        /// <summary>
        /// Needs exactly one selected row that is not the first. Example: the row at index 2 is
        /// removed and reinserted at 1, then reselected through the grid's items so the user can
        /// keep pressing.
        /// </summary>
        private void MoveUpButton_OnClick(object sender, RoutedEventArgs e)
        {
            _buttonClicked = false;
            if(GridTable.SelectedIndex <= 0)
            {
                return;
            }

            if (GridTable.SelectedItems.Count == 1)
            {
                int fromIndex = GridTable.SelectedIndex;
                int toIndex = GridTable.SelectedIndex - 1;
                var holder = this.Values[fromIndex];
                this.Values.RemoveAt(fromIndex);
                this.Values.Insert(toIndex, holder);
                this.RefreshValues();
                this.GridTable.SelectedItem = this.GridTable.Items[toIndex];
                OnValueChanged();
            }
        }

        private void MoveDownButton_OnClick(object sender, RoutedEventArgs e)
        {
            _buttonClicked = false;
            // With no selection SelectedIndex is -1, which passes this check but fails the
            // single-selection check below, so nothing moves.
            if (GridTable.SelectedIndex >= GridTable.Items.Count - 1)
            {
                return;
            }
            if (GridTable.SelectedItems.Count == 1)
            {
                // Mirror of moving up: with index 1 selected, the row is removed and reinserted at
                // 2, reselected, and OnValueChanged marks the change.
                int fromIndex = GridTable.SelectedIndex;
                int toIndex = GridTable.SelectedIndex + 1;
                var holder = this.Values[fromIndex];
                this.Values.RemoveAt(fromIndex);
                this.Values.Insert(toIndex, holder);
                this.RefreshValues();
                this.GridTable.SelectedItem = this.GridTable.Items[toIndex];
                OnValueChanged();
            }
        }
    }
}
