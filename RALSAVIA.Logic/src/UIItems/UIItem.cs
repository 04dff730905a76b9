/*
 * Base of every block on a DesignerCanvas: it holds the toolbox item the block stands for, the
 * language manager item it is bound to, its pins, its place on the canvas and its mode flags.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Obvavia.Errors;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;

namespace Ixrano.RALSAVIA.Logic.UIItems
{
    public abstract class UIItem : ContentControl, IErrorData
    {
        public static readonly DependencyProperty IsLockedProperty = DependencyProperty.Register(
            "IsLocked", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty GraphicalStateProperty = DependencyProperty.Register(
            "GraphicalState", typeof(GraphicalState), typeof(UIItem), new UIPropertyMetadata(GraphicalState.NotActive));

        public static readonly DependencyProperty SimulationModeProperty = DependencyProperty.Register(
            "SimulationMode", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty FaultSearchModeProperty = DependencyProperty.Register(
            "FaultSearchMode", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ScenarioModeProperty = DependencyProperty.Register(
            "ScenarioMode", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty TimeModeProperty = DependencyProperty.Register(
            "TimeMode", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsDragOverProperty = DependencyProperty.Register(
            "IsDragOver", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsDropAllowedProperty = DependencyProperty.Register(
            "IsDropAllowed", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty SettingsVisibleProperty = DependencyProperty.Register(
            "SettingsVisible", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false, SettingsVisibleChanged));

        public static readonly DependencyProperty ConnectedFaultSearchModeProperty = DependencyProperty.Register(
            "ConnectedFaultSearchMode", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty RecommendedProperty = DependencyProperty.Register(
            "Recommended", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty PossibleToChangeEvaluationStateProperty = DependencyProperty.Register(
            "PossibleToChangeEvaluationState", typeof(bool), typeof(UIItem), new UIPropertyMetadata(true));

        public static readonly DependencyProperty HasErrorsProperty = DependencyProperty.Register(
            "HasErrors", typeof(bool), typeof(UIItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty ErrorTextProperty = DependencyProperty.Register(
            "ErrorText", typeof(string), typeof(UIItem), new UIPropertyMetadata(string.Empty));

        /// <summary>The language manager item this block is bound to (set by SaveUniqueLanguageManagerItem).</summary>
        protected IItem _uniqueItem;

        protected bool _resetInProgress;

        private ToolBoxItem _toolBoxItem;

        private EvaluationState _evaluationState = EvaluationState.SetState;

        private System.Collections.Generic.List<Label> _comboBoxItems;

        /// <summary>Canvas point of the mouse at the button press or the last drag step; null when no press is on the block.</summary>
        private Point? _dragPoint;

        private bool _isMoving;

        protected UIItem(ToolBoxItem toolBoxItem)
        {
            _toolBoxItem = toolBoxItem;
            Type = toolBoxItem?.ItemType ?? default(ItemType);
            InputConnectors = new ObservableCollection<Connector>();
            OutputConnectors = new ObservableCollection<Connector>();
            UniqueID = IdGenerator.GenerateId().ToString();
        }

        public event EventHandler<UIItemChangedEventArgs> ItemUpdated;

        public event Action<UIItem, TypeOfNotification, string> NotificationEvent;

        /// <summary>Raised when the user changes the evaluation state the simulations read for this item.</summary>
        public event EventHandler ToolBoxItemChanged;

        public ToolBoxItem ToolBoxItem
        {
            get { return _toolBoxItem; }
            set { _toolBoxItem = value; }
        }

        public IItem LanguageItem
        {
            get { return _uniqueItem; }
            internal set { _uniqueItem = value; }
        }

        public ItemType Type { get; set; }

        public string ID { get; set; }

        public string UniqueID { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public ObservableCollection<Connector> InputConnectors { get; protected set; }

        public ObservableCollection<Connector> OutputConnectors { get; protected set; }

        public bool BelongsToFunctionObject => Utility.GetDesignerCanvas(this) is FunctionObjectDesignerCanvas;

        public DesignerCanvas ParentDesignerCanvas => Utility.GetDesignerCanvas(this);

        /// <summary>
        /// NotAvailiable when the language manager of the project's current configuration does not offer the
        /// block's signal or operator (for example an IO the control unit lacks). As in its own check of the
        /// items, offline every signal it knows counts, and a constant is always offered.
        /// </summary>
        public virtual AvailiableInConfiguration AvailiableInConfiguration
        {
            get
            {
                var languageManager = Project.Instance.LanguageManager;
                bool available = languageManager == null || (ToolBoxItem?.BicItem switch
                {
                    Obvavia.LanguageModel.IInput input => languageManager.OfflineUsage ? ToolBoxItem.ItemType != ItemType.UNKNOWN_INPUT : languageManager.Database.GetIfAvailable(input),
                    Obvavia.LanguageModel.IOutput output => languageManager.OfflineUsage ? ToolBoxItem.ItemType != ItemType.UNKNOWN_OUTPUT : languageManager.Database.GetIfAvailable(output),
                    Obvavia.LanguageModel.IOperator op => op.OperatorType == Obvavia.LanguageModel.OperatorType.Constant || languageManager.Database.GetIfAvailable(op),
                    _ => true
                });
                return available ? AvailiableInConfiguration.Availiable : AvailiableInConfiguration.NotAvailiable;
            }
        }

        public bool IsLocked
        {
            get { return (bool)GetValue(IsLockedProperty); }
            set { SetValue(IsLockedProperty, value); }
        }

        public GraphicalState GraphicalState
        {
            get { return (GraphicalState)GetValue(GraphicalStateProperty); }
            set { SetValue(GraphicalStateProperty, value); }
        }

        public bool SimulationMode
        {
            get { return (bool)GetValue(SimulationModeProperty); }
            set { SetValue(SimulationModeProperty, value); }
        }

        public bool FaultSearchMode
        {
            get { return (bool)GetValue(FaultSearchModeProperty); }
            set { SetValue(FaultSearchModeProperty, value); }
        }

        public bool ScenarioMode
        {
            get { return (bool)GetValue(ScenarioModeProperty); }
            set { SetValue(ScenarioModeProperty, value); }
        }

        public bool TimeMode
        {
            get { return (bool)GetValue(TimeModeProperty); }
            set { SetValue(TimeModeProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsDragOver
        {
            get { return (bool)GetValue(IsDragOverProperty); }
            set { SetValue(IsDragOverProperty, value); }
        }

        public bool IsDropAllowed
        {
            get { return (bool)GetValue(IsDropAllowedProperty); }
            set { SetValue(IsDropAllowedProperty, value); }
        }

        /// <summary>True while the block shows its settings panel.</summary>
        public bool SettingsVisible
        {
            get { return (bool)GetValue(SettingsVisibleProperty); }
            set { SetValue(SettingsVisibleProperty, value); }
        }

        /// <summary>False while a simulation does not let the user force the block's state.</summary>
        public bool PossibleToChangeEvaluationState
        {
            get { return (bool)GetValue(PossibleToChangeEvaluationStateProperty); }
            set { SetValue(PossibleToChangeEvaluationStateProperty, value); }
        }

        /// <summary>True while the item is the shadow that follows the mouse during a drag from the toolbox.</summary>
        public bool IsUsedAsDragAndDropShadow { get; set; }

        /// <summary>Marks items that the fault search reaches through a connection to the searched pin.</summary>
        public bool ConnectedFaultSearchMode
        {
            get { return (bool)GetValue(ConnectedFaultSearchModeProperty); }
            set { SetValue(ConnectedFaultSearchModeProperty, value); }
        }

        /// <summary>Marks the item the fault search recommends to check next.</summary>
        public bool Recommended
        {
            get { return (bool)GetValue(RecommendedProperty); }
            set { SetValue(RecommendedProperty, value); }
        }

        /// <summary>The value the scenario and time simulations give the item (1, 0 or free).</summary>
        public EvaluationState EvaluationState
        {
            get { return _evaluationState; }
            set
            {
                _evaluationState = value;
                RaiseItemUpdated();
                RaiseToolBoxItemChanged();
            }
        }

        /// <summary>
        /// The choices (1, 0, free) offered for the evaluation state while simulating; they fill the
        /// template's PART_EvaluationStateComboBox of digital inputs, outputs and gates with a state.
        /// </summary>
        public System.Collections.Generic.List<Label> ComboBoxItems
        {
            get { return _comboBoxItems; }
            set
            {
                _comboBoxItems = value;
                if ((this is UIInputOutput || this is UIOperatorWithDigitalState) && !IsAnalog
                    && Template?.FindName("PART_EvaluationStateComboBox", this) is ComboBox comboBox)
                {
                    comboBox.SelectionChanged -= EvaluationStateComboBoxSelectionChanged;
                    comboBox.ItemsSource = value;
                    comboBox.SelectedIndex = (int)(this is UIOperatorWithDigitalState op ? op.EvaluationStateForOperator : EvaluationState);
                    comboBox.SelectionChanged += EvaluationStateComboBoxSelectionChanged;
                }
            }
        }

        /// <summary>The choice index follows the order of EvaluationState: 0 = 1 (Active), 1 = 0 (NotActive), 2 = free (SetState).</summary>
        private void EvaluationStateComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is not ComboBox { SelectedIndex: >= 0 } comboBox)
            {
                return;
            }

            if (this is UIOperatorWithDigitalState op)
            {
                op.EvaluationStateForOperator = (EvaluationState)comboBox.SelectedIndex;
            }
            else
            {
                EvaluationState = (EvaluationState)comboBox.SelectedIndex;
            }
        }

        public UserControl ItemSettings { get; set; }

        public string PresentationText => ToolBoxItem?.PresentationText ?? ID;

        /// <summary>True when the block's value pin carries an analogue signal.</summary>
        public bool IsAnalog => InputConnectors.Concat(OutputConnectors).Any(c => c.InterfaceConnector?.SignalType == SignalType.Analogue || c.InterfaceConnector?.SignalType == SignalType.Potentiometer);

        /// <summary>True when the block's value pin carries an instrument signal.</summary>
        public bool IsInstrument => InputConnectors.Concat(OutputConnectors).Any(c => c.InterfaceConnector?.SignalType == SignalType.Instrument);

        /// <summary>ID of the language item's first output pin (empty when it has none).</summary>
        public string OutputId => LanguageItem != null && LanguageItem.OutputConnectors.Length > 0 ? LanguageItem.OutputConnectors[0].UniqueId.ToString() : string.Empty;

        /// <summary>Index of the pin among the block's input pins, else among its output pins, else -1.</summary>
        public int GetIndexOfConnector(Connector connector)
        {
            int index = InputConnectors.IndexOf(connector);
            return index >= 0 ? index : OutputConnectors.IndexOf(connector);
        }

        /// <summary>The pin of the given direction nearest to the point (canvas coordinates), or null.</summary>
        public virtual Connector GetConnector(Point hitPoint, IoDirection direction)
        {
            var connectors = direction == IoDirection.In ? InputConnectors : OutputConnectors;
            return connectors.OrderBy(c => (c.Position - hitPoint).LengthSquared).FirstOrDefault();
        }

        /// <summary>Puts the block above every other child of its canvas.</summary>
        public void BringToFront()
        {
            if (Parent is Panel panel)
            {
                int max = panel.Children.OfType<UIElement>().Where(e => e != this).Select(Panel.GetZIndex).DefaultIfEmpty(0).Max();
                Panel.SetZIndex(this, max + 1);
            }
        }

        /// <summary>
        /// Each time the settings are shown, a fresh settings panel for the block's current state is
        /// made and put into the template's PART_SignalSettings.
        /// </summary>
        private static void SettingsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (UIItem)d;
            if ((bool)e.NewValue && item.Template?.FindName("PART_SignalSettings", item) is ContentControl host)
            {
                item.ItemSettings = item.CreateItemSettings();
                host.Content = item.ItemSettings;
            }
        }

        /// <summary>
        /// The settings panel of the block: constant, resistance range (a resistance input outside
        /// the simulations), simulated signal value, or persistent settings; null for none.
        /// </summary>
        protected virtual UserControl CreateItemSettings()
        {
            var canvas = ParentDesignerCanvas;
            switch (this)
            {
                case UIConstant constant:
                    return new ConstantSettings(Project.Instance, canvas, constant);
                case UIInput input when !input.SimulationMode && input.LanguageItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin:
                    return new ResistanceInputSettings(input, canvas);
                case UIInput input:
                    return new SignalSettings(Project.Instance, canvas, input);
                case UIOperator persistentOperator when this is IPersistent:
                    return new PersistentSettings(Project.Instance, canvas, persistentOperator);
                default:
                    return null;
            }
        }

        public abstract IItem GetItem();

        public abstract void Destroy();

        public abstract void Reset();

        public abstract void ResetState();

        public abstract void SetState(GraphicalState state);

        public abstract void SaveUniqueLanguageManagerItem(IItem uniqueItem);

        public abstract void SetPosition(Point position);

        public abstract void SetPositionAndAdjustCanvas(Point position);

        public virtual void SetConnectorStyle(Connector connector)
        {
        }

        /// <summary>True while the block's language item has errors (set by RefreshValidationStatus).</summary>
        public bool HasErrors
        {
            get { return (bool)GetValue(HasErrorsProperty); }
            set { SetValue(HasErrorsProperty, value); }
        }

        /// <summary>One line per error of the block: each error code's presentation name.</summary>
        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        /// <summary>The errors of the block's language item; empty when it has no language item.</summary>
        public System.Collections.Generic.List<IBicLanguageError> GetErrors()
        {
            return new System.Collections.Generic.List<IBicLanguageError>(LanguageItem?.Errors ?? new IBicLanguageError[0]);
        }

        /// <summary>Sets the error mark and text of the block from its language item's errors, as a wire does.</summary>
        public virtual void RefreshValidationStatus()
        {
            var errors = GetErrors();
            HasErrors = errors.Count > 0;
            ErrorText = string.Join(Environment.NewLine, errors.Select(Project.Instance.GetErrorCode).Where(code => code != null).Select(code => code.NamePresentation));
        }

        /// <summary>
        /// A click selects the block (Ctrl adds it to the selection or takes it out); clicks that a
        /// pin, button or text box of the block handled are left alone.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            var canvas = Parent as DesignerCanvas;
            if (canvas == null || e.Handled)
            {
                return;
            }

            bool control = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (IsSelected && control)
            {
                IsSelected = false;
                canvas.SelectedItems.Remove(this);
            }
            else if (!IsSelected)
            {
                if (!control)
                {
                    canvas.DeselectAllSelectedItems();
                }

                IsSelected = true;
                canvas.SelectedItems.Add(this);
                _dragPoint = e.GetPosition(canvas);
            }
            else
            {
                _dragPoint = e.GetPosition(canvas);
            }

            e.Handled = true;
        }

        /// <summary>Moving with the button held drags the selected blocks of the canvas (not on a locked scheme).</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var canvas = Parent as DesignerCanvas;
            if (canvas == null || _dragPoint == null || e.Handled || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point point = e.GetPosition(canvas);
            Vector delta = point - _dragPoint.Value;
            if (!_isMoving)
            {
                if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance)
                {
                    return;
                }

                if (canvas.IsLocked)
                {
                    _dragPoint = null;
                    canvas.TriggerIsLockedNotificationCenter();
                    return;
                }

                _isMoving = true;
                CaptureMouse();
                canvas.MoveSelectedItemsStart();
            }

            canvas.MoveSelectedItems(delta);
            _dragPoint = point;
            e.Handled = true;
        }

        /// <summary>Ends a drag: the moves go to the undo history as one step.</summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _dragPoint = null;
            if (_isMoving)
            {
                _isMoving = false;
                ReleaseMouseCapture();
                (Parent as DesignerCanvas)?.MoveSelectedItemsDone();
                e.Handled = true;
            }
        }

        public void TriggerNotificationEvent(TypeOfNotification type, string message)
        {
            NotificationEvent?.Invoke(this, type, message);
        }

        /// <summary>Asks the view to show this item, for example from the list of affected items.</summary>
        public void TriggerNotificationOnAffectedItem()
        {
            TriggerNotificationEvent(TypeOfNotification.VisualizeElement, PresentationText);
        }

        protected void RaiseToolBoxItemChanged()
        {
            ToolBoxItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseItemUpdated()
        {
            ItemUpdated?.Invoke(this, new UIItemChangedEventArgs(this));
        }
    }
}
