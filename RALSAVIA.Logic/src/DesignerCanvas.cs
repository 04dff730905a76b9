/*
 * The editing surface of one scheme. It holds the UI blocks, wires, free texts and group borders of
 * the scheme, is bound to the language manager schema they are built from, and keeps the scheme's
 * name, alias, description, selection, undo history, zoom and the three placement areas (inputs,
 * operators, outputs). Function blocks carry their own inner canvas (FunctionObjectDesignerCanvas),
 * so the "All" lookups walk into them while the "Shallow" lookups stay on this canvas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Obvavia;
using Obvavia.Errors;
using Obvavia.LanguageModel;
using Obvavia.LanguageModel.Operators;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Model = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model;
using SCustomCanvasText = Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface.CustomCanvasText;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.Snapshot;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.UndoRedo;
using Ixrano.Units.Interface;
using IConnection = Obvavia.Graph.IConnection;

namespace Ixrano.RALSAVIA.Logic
{
    public partial class DesignerCanvas : Canvas
    {
        /// <summary>The canvas never shrinks below this size.</summary>
        public const double MinCanvasWidth = 1200;

        public const double MinCanvasHeight = 800;

        /// <summary>Free space kept right of and below the outermost item.</summary>
        private const double CanvasMargin = 100;

        private const double ZoomStep = 1.1;

        private const double MinZoom = 0.2;

        private const double MaxZoom = 4.0;

        /// <summary>Horizontal and vertical distance between items placed by TraverseGraphAndPlaceItems.</summary>
        private const double ColumnSpacing = 200;

        private const double RowSpacing = 90;

        private bool _isLocked;
        private bool _simulationMode;
        private bool _faultSearchMode;
        private bool _scenarioMode;
        private bool _timeMode;
        private double _zoomFactor = 1.0;
        private Point _lastContextMenuPosition = new Point(CanvasMargin, CanvasMargin);
        private readonly Dictionary<ItemGroupBorder, Point> _groupMoveOrigins = new Dictionary<ItemGroupBorder, Point>();
        private bool _groupMoveBlockStarted;
        private readonly Dictionary<UIItem, Point> _itemMoveOrigins = new Dictionary<UIItem, Point>();
        private readonly Dictionary<CustomCanvasText, Point> _textMoveOrigins = new Dictionary<CustomCanvasText, Point>();
        private bool _itemMoveBlockStarted;

        public DesignerCanvas()
        {
            ConnectionManager = new ConnectionManager();
            UndoRedoHandler = new UndoHandler();
            SelectedItems = new List<UIItem>();
            SelectedTexts = new List<CustomCanvasText>();
            SelectedItemGroupBorders = new List<ItemGroupBorder>();
            SchemeNameChangeAllowed = true;
            SchemeDescription = string.Empty;

            // Inputs go left of Area2, operators between Area2 and Area3, outputs right of Area3.
            StartPositionForArea1 = 0;
            StartPositionForArea2 = 400;
            StartPositionForArea3 = 700;

            Width = MinCanvasWidth;
            Height = MinCanvasHeight;
            Background = Brushes.Transparent;
            UnitHandler = new DefaultUnitHandler(this);
        }

        /// <summary>The notifications of the blocks on the canvas, and of those inside its function blocks, are passed on as the canvas's own.</summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualAdded is UIItem added)
            {
                added.NotificationEvent += OnItemNotification;
                if (added is UIFunctionObject { DesignerCanvas: not null } addedFunction)
                {
                    addedFunction.DesignerCanvas.NotificationEvent += OnItemNotification;
                }
            }

            if (visualRemoved is UIItem removed)
            {
                removed.NotificationEvent -= OnItemNotification;
                if (removed is UIFunctionObject { DesignerCanvas: not null } removedFunction)
                {
                    removedFunction.DesignerCanvas.NotificationEvent -= OnItemNotification;
                }
            }
        }

        private void OnItemNotification(UIItem item, TypeOfNotification type, string message)
        {
            NotificationEvent?.Invoke(item, type, message);
        }

        #region Scheme

        public ISchema Schema { get; set; }

        public string SchemaName { get; set; }

        public string SchemaNameAlias { get; set; }

        public string SchemeDescription { get; set; }

        /// <summary>True for the inner canvas of a function block.</summary>
        public bool BelongsToUIitem { get; set; }

        /// <summary>While false, adding outputs does not regenerate the alias.</summary>
        public bool SchemeNameChangeAllowed { get; set; }

        /// <summary>Index of the scheme in the BIC program written to the vehicle (set when writing).</summary>
        public int BicSchemaStatusMappingIndex { get; set; }

        public bool HasErrors => Schema?.HasErrors ?? false;

        public ConnectionManager ConnectionManager { get; set; }

        public UndoHandler UndoRedoHandler { get; }

        public DefaultUnitHandler UnitHandler { get; }

        public ToolBoxItemStatusManager ToolBoxItemStatusManager => Project.Instance.ToolBoxItemStatusManager;

        /// <summary>Raised after every change of the scheme (items, wires, names).</summary>
        public event EventHandler OnSchemaChanged;

        /// <summary>Raised when the user tries to edit a locked scheme (no item), and for the notifications of its blocks.</summary>
        public event Action<UIItem, TypeOfNotification, string> NotificationEvent;

        /// <summary>
        /// Marks the project changed, refreshes the validation marks of the item and of every wire,
        /// and tells the listeners (scheme list, error markers) that the scheme changed.
        /// </summary>
        public void SchemaChanged(Operation operation, UIItem item)
        {
            Project.Instance.HasUnsavedChanges = true;

            if (operation != Operation.Remove)
            {
                item?.RefreshValidationStatus();
            }

            foreach (var connection in GetAllConnections())
            {
                connection.RefreshValidationStatus();
            }

            if (item?.ToolBoxItem != null && Project.Instance.ToolBoxItemStatusManager != null)
            {
                Project.Instance.ToolBoxItemStatusManager.UpdateStatus(item.ToolBoxItem);
            }

            RaiseSchemaChanged();
        }

        public void RaiseSchemaChanged()
        {
            OnSchemaChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The alias follows the outputs of the scheme: their names joined, or the scheme name when
        /// it has no outputs. Only done while SchemeNameChangeAllowed is set.
        /// </summary>
        public virtual void GenerateSchemeNameAlias()
        {
            if (!SchemeNameChangeAllowed)
            {
                return;
            }

            var outputNames = GetUIItemsShallow().OfType<UIOutput>().Select(o => o.PresentationText)
                .Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
            string alias = outputNames.Count > 0 ? string.Join(", ", outputNames) : SchemaName;

            if (alias == SchemaNameAlias)
            {
                return;
            }

            SchemaNameAlias = alias;
            Project.Instance.ToolBoxItemStatusManager?.UpdateSchemeNameAlias(SchemaName, SchemaNameAlias);
            RaiseSchemaChanged();
        }

        #endregion

        #region Modes and state

        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                _isLocked = value;
                foreach (var item in GetUIItemsShallow())
                {
                    item.IsLocked = value;
                }
            }
        }

        /// <summary>True while a rubber-band selection is drawn.</summary>
        public bool IsSelecting { get; set; }

        /// <summary>True while the user drags the view.</summary>
        public bool PanningEnabled { get; set; }

        public bool SimulationMode
        {
            get { return _simulationMode; }
            set { _simulationMode = value; SetModeOnItems(i => i.SimulationMode = value, c => c.SimulationMode = value); }
        }

        public bool FaultSearchMode
        {
            get { return _faultSearchMode; }
            set { _faultSearchMode = value; SetModeOnItems(i => i.FaultSearchMode = value, null); }
        }

        public bool ScenarioMode
        {
            get { return _scenarioMode; }
            set { _scenarioMode = value; SetModeOnItems(i => i.ScenarioMode = value, null); }
        }

        public bool TimeMode
        {
            get { return _timeMode; }
            set { _timeMode = value; SetModeOnItems(i => i.TimeMode = value, null); }
        }

        private void SetModeOnItems(Action<UIItem> setItem, Action<Connection> setConnection)
        {
            foreach (var item in GetAllUIItems())
            {
                setItem(item);
            }

            if (setConnection != null)
            {
                foreach (var connection in GetAllConnections())
                {
                    setConnection(connection);
                }
            }
        }

        public void TriggerIsLockedNotificationCenter()
        {
            NotificationEvent?.Invoke(null, TypeOfNotification.ActionError, HelpClasses.Utility.GetText("SchemeIsLockedText"));
        }

        public void HideSettingsWidget()
        {
            foreach (var item in GetAllUIItems())
            {
                item.SettingsVisible = false;
            }
        }

        #endregion

        #region Areas and size

        public double StartPositionForArea1 { get; set; }

        public double StartPositionForArea2 { get; set; }

        public double StartPositionForArea3 { get; set; }

        /// <summary>Highlights shown over the three areas while a toolbox item is dragged.</summary>
        public Border Area1 { get; set; }

        public Border Area2 { get; set; }

        public Border Area3 { get; set; }

        public double ZoomFactor
        {
            get { return _zoomFactor; }
            private set
            {
                _zoomFactor = Math.Max(MinZoom, Math.Min(MaxZoom, value));
                LayoutTransform = new ScaleTransform(_zoomFactor, _zoomFactor);
            }
        }

        public void ZoomIn()
        {
            ZoomFactor *= ZoomStep;
        }

        public void ZoomOut()
        {
            ZoomFactor /= ZoomStep;
        }

        public void SetCanvasToOriginalSize()
        {
            ZoomFactor = 1.0;
            AutoResizeCanvas();
        }

        public bool IsMinCanvasHeigt()
        {
            return Height <= MinCanvasHeight;
        }

        public bool IsMinCanvasWidth()
        {
            return Width <= MinCanvasWidth;
        }

        /// <summary>Grows or shrinks the canvas to its content plus a margin, never below the minimum size.</summary>
        public void AutoResizeCanvas()
        {
            double right = 0;
            double bottom = 0;
            foreach (var element in Children.OfType<FrameworkElement>().Where(e => !(e is Connection) && e != Area1 && e != Area2 && e != Area3))
            {
                double left = GetLeft(element);
                double top = GetTop(element);
                if (double.IsNaN(left)) left = 0;
                if (double.IsNaN(top)) top = 0;
                right = Math.Max(right, left + element.ActualWidth);
                bottom = Math.Max(bottom, top + element.ActualHeight);
            }

            if (BelongsToUIitem)
            {
                Width = Math.Max(Width, right + CanvasMargin);
                Height = Math.Max(Height, bottom + CanvasMargin);
                return;
            }

            Width = Math.Max(MinCanvasWidth, right + CanvasMargin);
            Height = Math.Max(MinCanvasHeight, bottom + CanvasMargin);
        }

        /// <summary>True when an item would stick out of a canvas of the given size.</summary>
        public bool IsSizeOutsideItemBounds(double width, double height)
        {
            return GetUIItemsShallow().Any(item => item.Left + item.ActualWidth > width || item.Top + item.ActualHeight > height);
        }

        /// <summary>Moves all items by one offset so that the topmost and leftmost items sit at the margin.</summary>
        public void MoveItemsToStartPositon()
        {
            var items = GetUIItemsShallow().ToList();
            if (items.Count == 0)
            {
                return;
            }

            double dx = StartPositionForArea1 + 20 - items.Min(i => i.Left);
            double dy = 20 - items.Min(i => i.Top);
            foreach (var item in items)
            {
                item.SetPosition(new Point(item.Left + dx, item.Top + dy));
            }

            foreach (var text in Children.OfType<CustomCanvasText>())
            {
                text.Left += dx;
                text.Top += dy;
                SetLeft(text, text.Left);
                SetTop(text, text.Top);
            }

            AutoResizeCanvas();
        }

        #endregion

        #region Lookups

        public List<UIItem> SelectedItems { get; }

        public List<CustomCanvasText> SelectedTexts { get; }

        public List<ItemGroupBorder> SelectedItemGroupBorders { get; }

        public bool HasItems => GetUIItemsShallow().Any();

        public bool HasCustomTexts => Children.OfType<CustomCanvasText>().Any();

        public bool HasItemGroupBorders => Children.OfType<ItemGroupBorder>().Any();

        public bool HasSelectedItems => SelectedItems.Count > 0 || SelectedItemGroupBorders.Count > 0;

        public bool HasSelectedTexts => SelectedTexts.Count > 0;

        public bool HasSelectedConnection => ConnectionManager.Connections.Any(c => c.IsSelected);

        public bool HasUndoHistory => UndoRedoHandler.CanUndo();

        public bool HasRedoHistory => UndoRedoHandler.CanRedo();

        /// <summary>The blocks placed directly on this canvas.</summary>
        public IEnumerable<UIItem> GetUIItemsShallow()
        {
            return Children.OfType<UIItem>().ToList();
        }

        /// <summary>The blocks of this canvas and, depth first, those inside its function blocks.</summary>
        public IEnumerable<UIItem> GetAllUIItems()
        {
            var result = new List<UIItem>();
            foreach (var item in Children.OfType<UIItem>())
            {
                result.Add(item);
                if (item is UIFunctionObject functionObject && functionObject.DesignerCanvas != null)
                {
                    result.AddRange(functionObject.DesignerCanvas.GetAllUIItems());
                }
            }

            return result;
        }

        /// <summary>The wires of this canvas and of the canvases inside its function blocks.</summary>
        public IEnumerable<Connection> GetAllConnections()
        {
            var result = new List<Connection>(ConnectionManager.Connections);
            foreach (var functionObject in Children.OfType<UIFunctionObject>().Where(f => f.DesignerCanvas != null))
            {
                result.AddRange(functionObject.DesignerCanvas.GetAllConnections().Where(c => !result.Contains(c)));
            }

            return result;
        }

        /// <summary>The block bound to the language item with the given unique id, searched on every level.</summary>
        public T GetItem<T>(Guid uniqueId) where T : UIItem
        {
            return GetAllUIItems().OfType<T>().FirstOrDefault(i => i.LanguageItem != null && i.LanguageItem.UniqueId == uniqueId);
        }

        public UIItem GetItemThatHasMouseOver()
        {
            return GetUIItemsShallow().FirstOrDefault(i => i.IsMouseOver);
        }

        /// <summary>The signal pins (inputs and outputs of the control unit) used on this scheme, each once.</summary>
        public List<ToolBoxItemInputOutput> GetAllPinsInUseOnCanvas()
        {
            return GetAllUIItems().Select(i => i.ToolBoxItem).OfType<ToolBoxItemInputOutput>()
                .Where(t => t.ItemType.IsInputPin() || t.ItemType.IsOutputPin()).Distinct().ToList();
        }

        #endregion

        #region Selection

        public void DeselectAllSelectedItems()
        {
            foreach (var item in SelectedItems)
            {
                item.IsSelected = false;
            }

            SelectedItems.Clear();

            foreach (var border in SelectedItemGroupBorders.ToList())
            {
                border.IsSelected = false;
            }

            SelectedItemGroupBorders.Clear();
            SelectedTexts.Clear();

            foreach (var connection in ConnectionManager.Connections.Where(c => c.IsSelected))
            {
                connection.IsSelected = false;
            }
        }

        /// <summary>A click on the empty canvas clears the selection.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.Source == this)
            {
                DeselectAllSelectedItems();
            }
        }

        public bool IsCopyPossible()
        {
            return HasSelectedItems;
        }

        public bool IsCutPossible()
        {
            return HasSelectedItems && !IsLocked;
        }

        public bool IsPastePossible()
        {
            return !IsLocked && Clipboard.InternalClipboard.Instance.HasItem;
        }

        #endregion

        #region Undo and redo

        public void Undo()
        {
            UndoRedoHandler.Undo();
            Project.Instance.HasUnsavedChanges = true;
            RaiseSchemaChanged();
        }

        public void Redo()
        {
            UndoRedoHandler.Redo();
            Project.Instance.HasUnsavedChanges = true;
            RaiseSchemaChanged();
        }

        #endregion

        #region Adding and removing

        /// <summary>Makes the UI block for an input already in the schema and adds it to the input area.</summary>
        public UIItem CreateAndAddItem(IInput input)
        {
            var uiItem = CreateUIItemFactory().CreateUIInput(input);
            return AddCreatedItem(uiItem, StartPositionForArea1 + 20);
        }

        public UIItem CreateAndAddItem(IOutput output)
        {
            var uiItem = CreateUIItemFactory().CreateUIOutput(output);
            return AddCreatedItem(uiItem, StartPositionForArea3 + 20);
        }

        public UIOperator CreateAndAddItem(IOperator languageOperator)
        {
            var uiItem = CreateUIItemFactory().CreateUIItem(languageOperator);
            return (UIOperator)AddCreatedItem(uiItem, StartPositionForArea2 + 20);
        }

        private UIItem AddCreatedItem(UIItem uiItem, double left)
        {
            if (uiItem == null)
            {
                return null;
            }

            double top = GetUIItemsShallow().Where(i => Math.Abs(i.Left - left) < 1).Select(i => i.Top + RowSpacing).DefaultIfEmpty(20).Max();
            Children.Add(uiItem);
            uiItem.SetPositionAndAdjustCanvas(new Point(left, top));
            uiItem.IsLocked = IsLocked;
            uiItem.ToolBoxItem?.AddUsedInScheme(SchemaName, SchemaNameAlias);
            return uiItem;
        }

        /// <summary>
        /// Adds a new block for a toolbox item (double click in the toolbox) in the area of its kind,
        /// or at the given point (drop), as one undoable step.
        /// </summary>
        public UIItem AddItem(ToolBoxItem toolBoxItem, Point? position = null)
        {
            if (toolBoxItem == null || Schema == null)
            {
                return null;
            }

            if (IsLocked)
            {
                TriggerIsLockedNotificationCenter();
                return null;
            }

            var uiItem = CreateUIItemFactory().CreateUIItem(toolBoxItem, this);
            if (uiItem == null)
            {
                return null;
            }

            if (uiItem.LanguageItem == null)
            {
                IItemTemplateAdd(uiItem);
            }

            double left = uiItem is UIInput ? StartPositionForArea1 + 20 : uiItem is UIOutput ? StartPositionForArea3 + 20 : StartPositionForArea2 + 20;
            AddCreatedItem(uiItem, left);
            if (position.HasValue)
            {
                uiItem.SetPositionAndAdjustCanvas(position.Value);
            }

            UndoRedoHandler.AddUndoableItem(new AddUIItem(uiItem, this));
            Project.Instance.ValidateProject();
            SchemaChanged(Operation.Add, uiItem);
            if (uiItem is UIOutput)
            {
                GenerateSchemeNameAlias();
            }

            AutoResizeCanvas();
            return uiItem;
        }

        /// <summary>
        /// A toolbox item dropped on the canvas (004's DragDropHelper keys the data by the item's
        /// runtime type) is added at the drop point; a signal configuration output comes with the
        /// other outputs of its configuration in a group frame.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (e.Handled)
            {
                return;
            }

            var toolBoxItem = e.Data.GetFormats().Select(f => e.Data.GetData(f)).OfType<ToolBoxItem>().FirstOrDefault();
            if (toolBoxItem == null)
            {
                return;
            }

            e.Handled = true;
            Point position = e.GetPosition(this);
            if ((toolBoxItem.ItemType == ItemType.DIGITAL_SOFTWARE_OUTPUT || toolBoxItem.ItemType == ItemType.VALUE_SOFTWARE_OUTPUT)
                && AddSignalConfigurationGroup(toolBoxItem, position))
            {
                return;
            }

            AddItem(toolBoxItem, position);
        }

        /// <summary>
        /// Adds the outputs of the signal configuration of the given output, in an ItemGroupBorder
        /// at the given point, as one undoable step. False when the output belongs to no configuration.
        /// </summary>
        private bool AddSignalConfigurationGroup(ToolBoxItem toolBoxItem, Point position)
        {
            var signalConfigurationManager = Project.Instance.SignalConfigurationManager;
            var outputs = signalConfigurationManager?.GetAllSignalConfigOutputs(toolBoxItem);
            if (Schema == null || outputs == null || outputs.Count == 0)
            {
                return false;
            }

            if (IsLocked)
            {
                TriggerIsLockedNotificationCenter();
                return true;
            }

            var factory = CreateUIItemFactory();
            var groupItems = new System.Collections.ObjectModel.ObservableCollection<UIItem>();
            foreach (var output in new[] { toolBoxItem }.Concat(outputs.Where(o => !o.Equals(toolBoxItem))))
            {
                var uiItem = factory.CreateUIItem(output, this);
                if (uiItem != null)
                {
                    // AddItemGroupBorder.Redo makes each schema item from the block's item, here the toolbox template.
                    uiItem.LanguageItem = uiItem.LanguageItem ?? output.BicItem;
                    groupItems.Add(uiItem);
                }
            }

            var border = new ItemGroupBorder(this, groupItems, position, 0, 0, signalConfigurationManager);
            var addBorder = new AddItemGroupBorder(border, this);
            addBorder.Redo();
            UndoRedoHandler.AddUndoableItem(addBorder);
            Project.Instance.ValidateProject();
            AutoResizeCanvas();
            return true;
        }

        /// <summary>Creates the language item of a new block in the schema from the toolbox item's template.</summary>
        private void IItemTemplateAdd(UIItem uiItem)
        {
            if (uiItem.ToolBoxItem?.BicItem == null)
            {
                return;
            }

            var newItem = Schema.CreateAndAddItem(uiItem.ToolBoxItem.BicItem);
            uiItem.SaveUniqueLanguageManagerItem(newItem);
            // A block read from a save or the clipboard keeps its saved operator in Tag.
            if (uiItem.Tag is ISOperator savedOperator)
            {
                ApplySavedSettings(uiItem, savedOperator);
            }
        }

        /// <summary>
        /// Puts a saved block's own settings back on its new language item. Data holds invariant
        /// text: a persistent block's flag ("True"/"False"); a switch's data points ("1;5;9"); a
        /// stepwise linear conversion's points ("x,y;x,y") with its input and output unit names in
        /// Unit1 and Unit2.
        /// </summary>
        private static void ApplySavedSettings(UIItem uiItem, ISOperator savedOperator)
        {
            var parts = (savedOperator.Data ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            switch (uiItem)
            {
                case UIStepwiseLinearConversion stepwise:
                    stepwise.InputUnit = UnitManager.UnitSystem.Units.FirstOrDefault(u => u.Name == savedOperator.Unit1) ?? stepwise.InputUnit;
                    stepwise.OutputUnit = UnitManager.UnitSystem.Units.FirstOrDefault(u => u.Name == savedOperator.Unit2) ?? stepwise.OutputUnit;
                    stepwise.DataPoints = parts.Select(p => p.Split(','))
                        .Select(xy => (int.Parse(xy[0], CultureInfo.InvariantCulture), int.Parse(xy[1], CultureInfo.InvariantCulture))).ToList();
                    break;
                case UISwitch uiSwitch:
                    uiSwitch.DataPoints = parts.Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToList();
                    break;
                case IPersistent persistent when bool.TryParse(savedOperator.Data, out bool isPersistent):
                    persistent.IsPersistent = isPersistent;
                    break;
            }
        }

        /// <summary>Adds a free text, at the mouse or where the context menu was opened.</summary>
        public CustomCanvasText AddTextOnCanvas(bool atMousePosition)
        {
            Point position = atMousePosition ? Mouse.GetPosition(this) : _lastContextMenuPosition;
            if (position.X < 0 || position.Y < 0 || position.X > Width || position.Y > Height)
            {
                position = new Point(CanvasMargin, CanvasMargin);
            }

            var text = new CustomCanvasText(string.Empty, position.X, position.Y);
            Children.Add(text);
            UndoRedoHandler.AddUndoableItem(new AddCustomCanvasText(text, this));
            Project.Instance.HasUnsavedChanges = true;
            text.Focus();
            return text;
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            _lastContextMenuPosition = e.GetPosition(this);
            base.OnPreviewMouseRightButtonDown(e);
        }

        /// <summary>
        /// Removes the selected blocks, texts and group borders (or all of them), with their wires,
        /// as one undoable step.
        /// </summary>
        /// <summary>Removes every item, connection and text from the canvas and its schema (used before the scheme is deleted).</summary>
        public void ClearCanvas()
        {
            foreach (var item in GetUIItemsShallow().ToList())
            {
                item.Destroy();
            }

            Children.Clear();
            SelectedItems.Clear();
            SelectedTexts.Clear();
            SelectedItemGroupBorders.Clear();
        }

        public void DeleteSelectedItems(bool all)
        {
            if (IsLocked)
            {
                TriggerIsLockedNotificationCenter();
                return;
            }

            var items = all ? GetUIItemsShallow().ToList() : SelectedItems.ToList();
            var borders = all ? Children.OfType<ItemGroupBorder>().ToList() : SelectedItemGroupBorders.ToList();
            var texts = all ? Children.OfType<CustomCanvasText>().ToList() : SelectedTexts.ToList();

            bool blockStarted = UndoRedoHandler.StartHijackingUndoHandlerToCreateBlock();

            foreach (var border in borders)
            {
                var removeBorder = new RemoveItemGroupBorder(border, this, Project.Instance);
                foreach (var item in border.GroupItems)
                {
                    RemoveConnectionsOf(item);
                }

                removeBorder.Redo();
                UndoRedoHandler.AddUndoableItem(removeBorder);
                items.RemoveAll(i => border.GroupItems.Contains(i));
            }

            foreach (var item in items)
            {
                RemoveConnectionsOf(item);
                var removeItem = new RemoveUIItem(item, this, Project.Instance);
                removeItem.Redo();
                UndoRedoHandler.AddUndoableItem(removeItem);
            }

            foreach (var text in texts)
            {
                var removeText = new RemoveCustomCanvasText(text, this, Project.Instance);
                removeText.Redo();
                UndoRedoHandler.AddUndoableItem(removeText);
            }

            if (blockStarted)
            {
                UndoRedoHandler.StopHijacking();
            }

            SelectedItems.Clear();
            SelectedTexts.Clear();
            SelectedItemGroupBorders.Clear();
            Project.Instance.ValidateProject();
            RaiseSchemaChanged();
        }

        private void RemoveConnectionsOf(UIItem item)
        {
            foreach (var connection in ConnectionManager.GetConnections(item).Distinct().ToList())
            {
                var removeConnection = new RemoveConnection(connection, this);
                removeConnection.Redo();
                UndoRedoHandler.AddUndoableItem(removeConnection);
            }
        }

        /// <summary>Removes the selected wires (or all wires) as one undoable step.</summary>
        public void DeleteConnection(bool all)
        {
            if (IsLocked)
            {
                TriggerIsLockedNotificationCenter();
                return;
            }

            var connections = ConnectionManager.Connections.Where(c => all || c.IsSelected).ToList();
            if (connections.Count == 0)
            {
                return;
            }

            bool blockStarted = UndoRedoHandler.StartHijackingUndoHandlerToCreateBlock();
            foreach (var connection in connections)
            {
                var removeConnection = new RemoveConnection(connection, this);
                removeConnection.Redo();
                UndoRedoHandler.AddUndoableItem(removeConnection);
            }

            if (blockStarted)
            {
                UndoRedoHandler.StopHijacking();
            }

            Project.Instance.ValidateProject();
            RaiseSchemaChanged();
        }

        #endregion

        #region Moving blocks

        /// <summary>
        /// Starts a drag of the selected blocks (those in a group frame move with their frame),
        /// with the free texts tied to them.
        /// </summary>
        public void MoveSelectedItemsStart()
        {
            _itemMoveOrigins.Clear();
            _textMoveOrigins.Clear();
            var grouped = Children.OfType<ItemGroupBorder>().SelectMany(b => b.GroupItems).ToList();
            foreach (var item in SelectedItems.Where(i => i.Parent == this && !grouped.Contains(i)))
            {
                _itemMoveOrigins[item] = new Point(item.Left, item.Top);
            }

            foreach (var text in Children.OfType<CustomCanvasText>().Where(t => t.AttachedItem != null && _itemMoveOrigins.ContainsKey(t.AttachedItem)))
            {
                _textMoveOrigins[text] = new Point(text.Left, text.Top);
            }

            _itemMoveBlockStarted = UndoRedoHandler.StartHijackingUndoHandlerToCreateBlock();
        }

        /// <summary>Moves the dragged blocks by the mouse step; a tied text keeps its offset to its block.</summary>
        public void MoveSelectedItems(Vector delta)
        {
            foreach (var item in _itemMoveOrigins.Keys)
            {
                item.SetPositionAndAdjustCanvas(new Point(item.Left + delta.X, item.Top + delta.Y));
            }

            foreach (var pair in _textMoveOrigins)
            {
                var itemOrigin = _itemMoveOrigins[pair.Key.AttachedItem];
                pair.Key.Left = pair.Value.X + pair.Key.AttachedItem.Left - itemOrigin.X;
                pair.Key.Top = pair.Value.Y + pair.Key.AttachedItem.Top - itemOrigin.Y;
                SetLeft(pair.Key, pair.Key.Left);
                SetTop(pair.Key, pair.Key.Top);
            }
        }

        /// <summary>Ends the drag: each moved block and text gets its MoveItem / MoveCustomCanvasText step, in one undo block.</summary>
        public void MoveSelectedItemsDone()
        {
            foreach (var pair in _itemMoveOrigins)
            {
                UndoRedoHandler.AddUndoableItem(new MoveItem(pair.Key, pair.Value, new Point(pair.Key.Left, pair.Key.Top)));
            }

            foreach (var pair in _textMoveOrigins)
            {
                pair.Key.UpdateConnectorPosition();
                UndoRedoHandler.AddUndoableItem(new MoveCustomCanvasText(pair.Key, pair.Value, new Point(pair.Key.Left, pair.Key.Top)));
            }

            if (_itemMoveBlockStarted)
            {
                UndoRedoHandler.StopHijacking();
                _itemMoveBlockStarted = false;
            }

            _itemMoveOrigins.Clear();
            _textMoveOrigins.Clear();
            AutoResizeCanvas();
            Project.Instance.HasUnsavedChanges = true;
        }

        #endregion

        #region Group borders

        public void MoveSelectedItemGroupBordersStart(ItemGroupBorder itemGroupBorder)
        {
            _groupMoveOrigins.Clear();
            foreach (var border in BordersToMove(itemGroupBorder))
            {
                _groupMoveOrigins[border] = new Point(border.Left, border.Top);
            }

            _groupMoveBlockStarted = UndoRedoHandler.StartHijackingUndoHandlerToCreateBlock();
        }

        public void MoveSelectedItemGroupBorders(ItemGroupBorder itemGroupBorder, Point deltaMouse)
        {
            foreach (var border in BordersToMove(itemGroupBorder))
            {
                border.SetPosition(new Point(border.Left + deltaMouse.X, border.Top + deltaMouse.Y));
            }
        }

        public void MoveSelectedItemGroupBordersDone(ItemGroupBorder itemGroupBorder)
        {
            foreach (var border in BordersToMove(itemGroupBorder))
            {
                if (_groupMoveOrigins.TryGetValue(border, out var origin))
                {
                    UndoRedoHandler.AddUndoableItem(new MoveItemGroupBorder(border, origin, new Point(border.Left, border.Top)));
                }
            }

            if (_groupMoveBlockStarted)
            {
                UndoRedoHandler.StopHijacking();
                _groupMoveBlockStarted = false;
            }

            _groupMoveOrigins.Clear();
            AutoResizeCanvas();
            Project.Instance.HasUnsavedChanges = true;
        }

        private List<ItemGroupBorder> BordersToMove(ItemGroupBorder itemGroupBorder)
        {
            var borders = SelectedItemGroupBorders.ToList();
            if (itemGroupBorder != null && !borders.Contains(itemGroupBorder))
            {
                borders.Add(itemGroupBorder);
            }

            return borders;
        }

        #endregion

        #region Layout

        public void PlaceItems(IItemPlacementAlgorithm algorithm)
        {
            algorithm?.PlaceItems(this);
        }

        /// <summary>Puts the items of this canvas back where the snapshot recorded them.</summary>
        public void RestoreToSnapshot(CanvasSnapshot snapshot)
        {
            snapshot?.RestoreToSnapshot(this);
        }

        public CanvasSnapshot TakeSnapshot()
        {
            var snapshot = new CanvasSnapshot(this);
            snapshot.TakeSnapshot();
            return snapshot;
        }

        /// <summary>Places the items, starting from the outputs of the canvas.</summary>
        public virtual void TraverseGraphAndPlaceItems()
        {
            TraverseGraphAndPlaceItems(GetUIItemsShallow().OfType<UIOutput>().Cast<UIItem>().ToList());
        }

        /// <summary>
        /// Lays the items out in columns from right to left: the given end nodes in the rightmost
        /// column, each item feeding them one column further left, inputs in the leftmost column.
        /// Items no path reaches keep their place.
        /// </summary>
        public void TraverseGraphAndPlaceItems(List<UIItem> nodesList)
        {
            var depth = new Dictionary<UIItem, int>();
            var queue = new Queue<UIItem>();
            foreach (var node in nodesList.Where(n => n != null))
            {
                if (!depth.ContainsKey(node))
                {
                    depth[node] = 0;
                    queue.Enqueue(node);
                }
            }

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                foreach (var inputConnector in node.InputConnectors)
                {
                    var source = ConnectionManager.GetConnection(inputConnector)?.Source?.ParentUiItem;
                    if (source == null || source.Parent != this)
                    {
                        continue;
                    }

                    int sourceDepth = depth[node] + 1;
                    // A feedback loop would raise the depth for ever; a node is moved left at most
                    // once per item on the canvas.
                    if ((!depth.TryGetValue(source, out int known) || known < sourceDepth) && sourceDepth <= Children.Count)
                    {
                        depth[source] = sourceDepth;
                        queue.Enqueue(source);
                    }
                }
            }

            if (depth.Count == 0)
            {
                return;
            }

            int maxDepth = depth.Values.Max() + 1;
            foreach (var input in depth.Keys.OfType<UIInput>().ToList())
            {
                depth[input] = maxDepth;
            }

            maxDepth = depth.Values.Max();
            var rows = new Dictionary<int, int>();
            foreach (var pair in depth.OrderBy(p => p.Value))
            {
                rows.TryGetValue(pair.Value, out int row);
                rows[pair.Value] = row + 1;
                double left = StartPositionForArea1 + 20 + (maxDepth - pair.Value) * ColumnSpacing;
                double top = 20 + row * RowSpacing;
                pair.Key.SetPositionAndAdjustCanvas(new Point(left, top));
            }

            AutoResizeCanvas();
        }

        #endregion

        #region Building from saved data, language manager or another canvas

        /// <summary>
        /// Builds the canvas from a saved diagram: the blocks (bound to new language items in the
        /// schema), the free texts and the wires. A null language manager or item manager means the
        /// project's.
        /// </summary>
        public void CreateSchemeFromXml(ISLogicDiagram logicDiagram, ILanguageManager languageManager, ItemManager itemManager, MergeInformation mergeInformation)
        {
            if (logicDiagram == null)
            {
                return;
            }

            languageManager = languageManager ?? Project.Instance.LanguageManager;
            itemManager = itemManager ?? Project.Instance.ItemManager;
            var factory = new UIItemFactory(languageManager, itemManager);

            if (!BelongsToUIitem)
            {
                SchemaName = logicDiagram.Name ?? SchemaName;
                SchemaNameAlias = logicDiagram.Alias ?? SchemaName;
                SchemeDescription = logicDiagram.Description ?? string.Empty;
                SchemeNameChangeAllowed = logicDiagram.NameChangeAllowed;
            }

            var connectors = new List<Connector>();
            foreach (var serializedItem in logicDiagram.Items ?? new List<ISItem>())
            {
                UIItem uiItem;
                if (serializedItem is ISFunctionObject serializedFunctionObject)
                {
                    uiItem = CreateFunctionObject(serializedFunctionObject, itemManager, mergeInformation);
                }
                else
                {
                    // A merged internal variable get/set block is bound to the variable's signal name in this project.
                    if (serializedItem is Model.Item item && (item.Type == ItemType.INTERNAL_GET_SIGNAL || item.Type == ItemType.INTERNAL_SET_SIGNAL)
                        && mergeInformation?.InternalVariableSignalNames.TryGetValue(item.ID, out string signalName) == true)
                    {
                        item.SetId(signalName);
                    }

                    uiItem = factory.CreateUIItem(serializedItem);
                    if (uiItem == null)
                    {
                        continue;
                    }

                    if (uiItem is UIConstant uiConstant)
                    {
                        CreateAndAddConstant(uiConstant, serializedItem);
                    }
                    else
                    {
                        IItemTemplateAdd(uiItem);
                    }
                }

                if (uiItem == null)
                {
                    continue;
                }

                Children.Add(uiItem);
                uiItem.SetPositionAndAdjustCanvas(new Point(uiItem.Left, uiItem.Top));
                uiItem.ToolBoxItem?.AddUsedInScheme(SchemaName, SchemaNameAlias);
                connectors.AddRange(uiItem.InputConnectors);
                connectors.AddRange(uiItem.OutputConnectors);
            }

            foreach (var serializedText in logicDiagram.CustomCanvasTexts ?? new List<ISCustomCanvasText>())
            {
                var attachedItem = string.IsNullOrEmpty(serializedText.ItemID) ? null : GetUIItemsShallow().FirstOrDefault(i => i.UniqueID == serializedText.ItemID);
                Children.Add(new CustomCanvasText(serializedText.CustomText, serializedText.Left, serializedText.Top, attachedItem));
            }

            CreateAndAddConnections(logicDiagram, connectors);
            IsLocked = logicDiagram.Locked;
            AutoResizeCanvas();
        }

        /// <summary>
        /// Makes the schema constant of a saved or copied constant block, with the value and unit
        /// the saved operator holds (Data, Unit1).
        /// </summary>
        private void CreateAndAddConstant(UIConstant uiConstant, ISItem serializedItem)
        {
            if (serializedItem is ISOperator serializedOperator && int.TryParse(serializedOperator.Data, NumberStyles.Integer, CultureInfo.InvariantCulture, out int state))
            {
                var unit = string.IsNullOrEmpty(serializedOperator.Unit1) ? null : UnitManager.UnitSystem.Units.FirstOrDefault(u => u.Name == serializedOperator.Unit1);
                uiConstant.InternalState.Update(state, unit, false);
            }

            var constant = Schema.CreateAndAddConstant(uiConstant.InternalState.State);
            constant.SetUnitForOutputConnector(uiConstant.InternalState.Unit);
            uiConstant.SaveUniqueLanguageManagerItem(constant);
        }

        private UIItem CreateFunctionObject(ISFunctionObject serializedFunctionObject, ItemManager itemManager, MergeInformation mergeInformation)
        {
            var toolBoxItem = itemManager?.FunctionObjects.FirstOrDefault(f => f.FunctionObject.UniqueId == serializedFunctionObject.Identifer);
            if (toolBoxItem == null)
            {
                return null;
            }

            var functionObject = Schema.CreateAndAddFunctionObject(FunctionObjectType.IxranoDefined, toolBoxItem.FunctionObject.UniqueId);
            if (toolBoxItem is ToolBoxItemIxranoDefinedSwitchFunctionObject)
            {
                return new UISwitchFunctionObjectIxranoDefined(serializedFunctionObject, toolBoxItem, functionObject, this, mergeInformation);
            }

            return new UIFunctionObjectIxranoDefined(serializedFunctionObject, toolBoxItem, functionObject, this, mergeInformation);
        }

        /// <summary>Builds the canvas from the items and links of a language manager schema, then lays it out.</summary>
        public void CreateSchemeFromLanguageManager(ISchema schema)
        {
            Schema = schema;
            var factory = CreateUIItemFactory();
            var connectors = new List<Connector>();

            void Add(UIItem uiItem, double left)
            {
                if (uiItem == null)
                {
                    return;
                }

                AddCreatedItem(uiItem, left);
                connectors.AddRange(uiItem.InputConnectors);
                connectors.AddRange(uiItem.OutputConnectors);
            }

            foreach (var input in schema.Inputs)
            {
                Add(factory.CreateUIInput(input), StartPositionForArea1 + 20);
            }

            foreach (var languageOperator in schema.Operators)
            {
                Add(factory.CreateUIItem(languageOperator), StartPositionForArea2 + 20);
            }

            foreach (var output in schema.Outputs)
            {
                Add(factory.CreateUIOutput(output), StartPositionForArea3 + 20);
            }

            foreach (var functionObject in schema.FunctionObjects)
            {
                var toolBoxItem = Project.Instance.ItemManager?.FunctionObjects.FirstOrDefault(f => f.FunctionObject.UniqueId == functionObject.Identifier);
                if (toolBoxItem == null)
                {
                    continue;
                }

                UIFunctionObject uiFunctionObject = toolBoxItem is ToolBoxItemIxranoDefinedSwitchFunctionObject
                    ? new UISwitchFunctionObjectIxranoDefined(toolBoxItem, functionObject, this, true)
                    : new UIFunctionObjectIxranoDefined(toolBoxItem, functionObject, this, true);
                uiFunctionObject.CreateFunctionObjectFromLanguageManagerItem(functionObject);
                Add(uiFunctionObject, StartPositionForArea2 + 20);
            }

            CreateAndAddConnections(schema.Connections, connectors);
            TraverseGraphAndPlaceItems();
        }

        /// <summary>Rebuilds the saved wires between the given connectors, matched by their saved ids.</summary>
        public virtual void CreateAndAddConnections(ISLogicDiagram deserializedLogicDiagram, List<Connector> connectors)
        {
            foreach (var serializedConnection in deserializedLogicDiagram.Connections ?? new List<ISConnection>())
            {
                var source = connectors.FirstOrDefault(c => c.Id == serializedConnection.Source?.ID);
                var target = connectors.FirstOrDefault(c => c.Id == serializedConnection.Target?.ID);
                if (source?.InterfaceConnector == null || target?.InterfaceConnector == null)
                {
                    continue;
                }

                if (Schema.Connect(source.InterfaceConnector, target.InterfaceConnector) != null)
                {
                    AddConnection(new Connection(source, target));
                }
            }
        }

        /// <summary>Shows the links the language manager already holds between the given connectors.</summary>
        public virtual void CreateAndAddConnections(IConnection[] connections, List<Connector> connectors)
        {
            foreach (var languageConnection in connections ?? new IConnection[0])
            {
                var source = connectors.FirstOrDefault(c => c.InterfaceConnector == languageConnection.Source);
                var target = connectors.FirstOrDefault(c => c.InterfaceConnector == languageConnection.Destination);
                if (source != null && target != null)
                {
                    AddConnection(new Connection(source, target));
                }
            }
        }

        private void AddConnection(Connection connection)
        {
            ConnectionManager.AddConnection(connection);
            Children.Add(connection);
        }

        /// <summary>Fills this canvas with copies of the blocks and wires of another canvas.</summary>
        public void CloneAllItems(DesignerCanvas designerCanvas)
        {
            var factory = CreateUIItemFactory();
            var connectors = new List<Connector>();
            foreach (var item in designerCanvas.GetUIItemsShallow())
            {
                var copy = factory.CreateUIItem(item, this);
                if (copy == null)
                {
                    continue;
                }

                if (copy.LanguageItem == null)
                {
                    copy.LanguageItem = item.LanguageItem;
                }

                Children.Add(copy);
                SetLeft(copy, item.Left);
                SetTop(copy, item.Top);
                connectors.AddRange(copy.InputConnectors);
                connectors.AddRange(copy.OutputConnectors);
            }

            foreach (var text in designerCanvas.Children.OfType<CustomCanvasText>())
            {
                Children.Add(new CustomCanvasText(text.Text, text.Left, text.Top));
            }

            CloneAllConnections(designerCanvas, connectors);
        }

        /// <summary>Copies the wires of another canvas onto the matching (same id) connectors of this one.</summary>
        protected virtual void CloneAllConnections(DesignerCanvas designerCanvas, List<Connector> connectors)
        {
            foreach (var connection in designerCanvas.ConnectionManager.Connections)
            {
                var source = connectors.FirstOrDefault(c => c.Id == connection.Source?.Id);
                var target = connectors.FirstOrDefault(c => c.Id == connection.Target?.Id);
                if (source != null && target != null && ConnectionManager.GetConnection(source) == null)
                {
                    AddConnection(new Connection(source, target));
                }
            }
        }

        /// <summary>A read-only copy of the scheme (same schema and names) for fault search and freeze frames.</summary>
        public DesignerCanvas Copy()
        {
            var copy = new DesignerCanvas
            {
                Schema = Schema,
                SchemaName = SchemaName,
                SchemaNameAlias = SchemaNameAlias,
                SchemeDescription = SchemeDescription,
                BicSchemaStatusMappingIndex = BicSchemaStatusMappingIndex,
                Width = Width,
                Height = Height
            };
            copy.CloneAllItems(this);
            copy.IsLocked = true;
            return copy;
        }

        /// <summary>
        /// The saved form of the scheme: its names, lock and description, every block (function
        /// blocks with their inner scheme), the wires by connector id and the free texts.
        /// </summary>
        public ISLogicDiagram CreateSerializedLogicDiagram()
        {
            var items = GetUIItemsShallow().Select(SerializeItem).Where(i => i != null).ToList();
            var connections = ConnectionManager.Connections
                .Where(c => c.Source != null && c.Target != null)
                .Select(c => (ISConnection)new Model.Connection(SerializeConnector(c.Source, c.Source.ParentUiItem), SerializeConnector(c.Target, c.Target.ParentUiItem)))
                .ToList();
            var texts = Children.OfType<CustomCanvasText>()
                .Select(t => (ISCustomCanvasText)new SCustomCanvasText(t.Text, t.Left, t.Top, t.AttachedItem?.UniqueID ?? string.Empty, t.ItemLeft, t.ItemTop))
                .ToList();

            return new Model.LogicDiagram(SchemaName, SchemaNameAlias, SchemeNameChangeAllowed, IsLocked, SchemeDescription ?? string.Empty, items, connections, texts);
        }

        private static ISConnector SerializeConnector(Connector connector, UIItem parent)
        {
            return new Model.Connector(connector.Id, parent?.UniqueID ?? string.Empty, connector.Name ?? string.Empty, connector.InputType.ToString(), connector.Direction);
        }

        private static ISItem SerializeItem(UIItem item)
        {
            var inputs = item.InputConnectors.Select(c => SerializeConnector(c, item)).ToList();
            var outputs = item.OutputConnectors.Select(c => SerializeConnector(c, item)).ToList();
            // Operators are read back through OperatorManager by their toolbox name, not their display id.
            string id = item is UIOperator ? item.ToolBoxItem?.Name ?? item.ID : item.ID ?? item.ToolBoxItem?.Name;
            // Internal variable get/set blocks are saved under the variable's signal name: the factory adds GET/SET again.
            if ((item.Type == ItemType.INTERNAL_GET_SIGNAL && id.EndsWith("GET")) || (item.Type == ItemType.INTERNAL_SET_SIGNAL && id.EndsWith("SET")))
            {
                id = id.Substring(0, id.Length - 3);
            }
            string userDefinedName = item.ToolBoxItem?.UserDefinedName ?? string.Empty;

            switch (item)
            {
                case UIFunctionObject functionObject:
                    return new Model.FunctionObject(item.Type, item.Left, item.Top, id, item.UniqueID, functionObject.Identifier,
                        functionObject.DesignerCanvas?.CreateSerializedLogicDiagram(), inputs, outputs);
                case UIInput _:
                    ResistanceRange? range = null;
                    if (item.LanguageItem is Obvavia.LanguageModel.Inputs.IResistanceInputPin resistanceInput)
                    {
                        range = (ResistanceRange)Enum.Parse(typeof(ResistanceRange), resistanceInput.ResistanceRange.ToString());
                    }

                    return new Model.Input(item.Type, item.Left, item.Top, id, item.UniqueID, range, inputs, outputs, userDefinedName);
                case UIOutput _:
                    return new Model.Output(item.Type, item.Left, item.Top, id, item.UniqueID, null, inputs, outputs, userDefinedName);
                case UIConstant constant:
                    return new Model.Operator(item.Type, item.Left, item.Top, id, item.UniqueID, inputs, outputs,
                        constant.InternalState.State.ToString(CultureInfo.InvariantCulture), constant.InternalState.Unit?.Name ?? string.Empty);
                // Block settings as plain invariant text in Data, read back by ApplySavedSettings.
                case UIStepwiseLinearConversion stepwise:
                    return new Model.Operator(item.Type, item.Left, item.Top, id, item.UniqueID, inputs, outputs,
                        string.Join(";", stepwise.DataPoints.Select(p => p.x.ToString(CultureInfo.InvariantCulture) + "," + p.y.ToString(CultureInfo.InvariantCulture))),
                        stepwise.InputUnit?.Name ?? string.Empty, stepwise.OutputUnit?.Name ?? string.Empty);
                case UISwitch uiSwitch:
                    return new Model.Operator(item.Type, item.Left, item.Top, id, item.UniqueID, inputs, outputs,
                        string.Join(";", uiSwitch.DataPoints.Select(p => p.ToString(CultureInfo.InvariantCulture))));
                case IPersistent persistent:
                    return new Model.Operator(item.Type, item.Left, item.Top, id, item.UniqueID, inputs, outputs, persistent.IsPersistent.ToString());
                default:
                    return new Model.Operator(item.Type, item.Left, item.Top, id, item.UniqueID, inputs, outputs);
            }
        }

        private UIItemFactory CreateUIItemFactory()
        {
            return new UIItemFactory(Project.Instance.LanguageManager, Project.Instance.ItemManager);
        }

        #endregion
    }
}
