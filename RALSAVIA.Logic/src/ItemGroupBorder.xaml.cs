/*
 * Draws a framed, selectable group around a set of canvas items, keeps those items stacked inside
 * it, and moves them together when dragged. Construction takes the items and a signal
 * configuration manager. It derives the name and header from the first item and the background
 * from all items, then places the border. Each render recomputes the frame size, repositions the
 * border and restacks the items below the header. Mouse down records where the border was grabbed.
 * Drag moves call the canvas's MoveSelectedItemGroupBordersStart, then
 * MoveSelectedItemGroupBorders per step, and mouse up calls MoveSelectedItemGroupBordersDone.
 * Entering raises the group's z-order and leaving renumbers it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using Obvavia.SignalConfig;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.SignalConfiguration;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Logic
{
    /// <summary>
    /// Design item group border file
    /// </summary>
    public class ItemGroupBorder : Control
    {
       
        #region Members
        /// <summary>
        /// The CLR IsSelected setter below carries the side effects; a direct SetValue on this
        /// property skips them.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ItemGroupBorder), new FrameworkPropertyMetadata(default(bool)));
        /// <summary>
        /// SetItemGroupSize recomputes this on every render, so the height and width given to the
        /// constructor hold only until the first render.
        /// </summary>
        public static readonly DependencyProperty BorderHeightProperty = DependencyProperty.Register("BorderHeight", typeof(double), typeof(ItemGroupBorder), new FrameworkPropertyMetadata(0.00));
        public static readonly DependencyProperty BorderWidthProperty = DependencyProperty.Register("BorderWidth", typeof(double), typeof(ItemGroupBorder), new FrameworkPropertyMetadata(0.00));
        public static readonly DependencyProperty ItemGroupBackgroundBrushProperty = DependencyProperty.Register("ItemGroupBackgroundBrush", typeof(LinearGradientBrush), typeof(ItemGroupBorder), new FrameworkPropertyMetadata(default(LinearGradientBrush)));
        /// <summary>
        /// Backing field for Position, the requested top-left; SetPosition may clamp the drawn Left
        /// and Top away from it.
        /// </summary>
        private Point _position;
        /// <summary>
        /// Border top-left at the previous drag step, used to turn each mouse move into a delta.
        /// </summary>
        private Point _lastPosition;
        /// <summary>
        /// Mouse position inside the border at button-down, subtracted from canvas mouse positions
        /// so the grabbed point stays under the cursor.
        /// </summary>
        private Point _dragOffset;
        /// <summary>
        /// True from the first drag move until button-up, so the canvas start and done calls happen
        /// once per drag.
        /// </summary>
        private bool _borderIsMoving;
        private bool _borderMoving;
        private SignalConfigurationManager _signalConfigurationManager;
        #endregion
        #region Constructors
        static ItemGroupBorder()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ItemGroupBorder), new FrameworkPropertyMetadata(typeof(ItemGroupBorder)));
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canvas">Canvas where borderrectangle is placed</param>
        /// <param name="groupItems">ItemCollections of the Items within Group</param>
        /// <param name="position">Activate rectangle on position</param>
        /// <param name="height"> Height of the group border</param>
        /// <param name="width">Width of the group border</param>
        /// <param name="signalconfigurationManager"> Signalconfiguration manager</param>
        public ItemGroupBorder(DesignerCanvas canvas, ObservableCollection<UIItem> groupItems, Point position, double height, double width, SignalConfigurationManager signalconfigurationManager)
        {
            // The control is its own DataContext, so bindings resolve against its own properties.
            DataContext = this;
            DesignerCanvas = canvas;
            GroupItems = groupItems;
            _signalConfigurationManager = signalconfigurationManager;
            Position = position;
            Left = position.X;
            Top = position.Y;
            BorderWidth = width;
            BorderHeight = height;
            // Starts at z-index 0; Initialize then calls BringToFront, which lifts the border and
            // its items above the canvas's UIItems.
            Panel.SetZIndex(this, 0);
            Initialize();
        }

        #endregion
        #region Properties
        /// <summary>
        /// DesignerCanvas
        /// </summary>
        public DesignerCanvas DesignerCanvas { get; }
        /// <summary>
        /// Collection of items within the group
        /// </summary>
        public ObservableCollection<UIItem> GroupItems { get; set; }
        /// <summary>
        /// Left position of the item group border
        /// </summary>
        public double Left { get; set; }
        /// <summary>
        /// Top position of the item group border
        /// </summary>
        public double Top { get; set; }
        /// <summary>
        /// Width of the item group border
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
        /// <summary>
        /// Height of the item group border
        /// </summary>
        public double BorderHeight
        {
            get { return (double)GetValue(BorderHeightProperty); }
            set { SetValue(BorderHeightProperty, value); }
        }
        /// <summary>
        ///  Background brush of the item group border
        /// </summary>
        public LinearGradientBrush ItemGroupBackgroundBrush
        {
            get { return (LinearGradientBrush)GetValue(ItemGroupBackgroundBrushProperty); }
            set { SetValue(ItemGroupBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// Get Header text
        /// </summary>
        public string GroupHeader { get; set; }

        /// <summary>
        /// Get group name
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets property handling the mouse right click
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return (bool)GetValue(IsSelectedProperty);
            }
            set
            {
                SetValue(IsSelectedProperty, value);
                // The selection list is synced only when the logical parent is a DesignerCanvas,
                // and the Contains checks keep it free of duplicates.
                var designerCanvas = Parent as DesignerCanvas;
                if (designerCanvas != null)
                {
                    if (!value && designerCanvas.SelectedItemGroupBorders.Contains(this))
                        designerCanvas.SelectedItemGroupBorders.Remove(this);
                    else if (value && !designerCanvas.SelectedItemGroupBorders.Contains(this))
                        designerCanvas.SelectedItemGroupBorders.Add(this);
                }

                // Selection is pushed down to every grouped item, so selecting the frame selects
                // its contents.
                foreach (UIItem item in GroupItems)
                {
                    item.IsSelected = value;
                }

                // Only selecting raises the z-order; deselecting does not lower it.
                if (value)
                    BringToFront();
            }
        }

        /// <summary>
        /// Location of the item
        /// </summary>
        public Point Position
        {
            get
            {
                return _position;
            }

            set
            {
                // Equal points return early, so PropertyChanged is not raised for a no-op
                // assignment.
                if (_position == value)
                {
                    return;
                }

                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        #endregion

        #region Focus

        /// <summary>
        /// Raised when a property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handles if properties are changed
        /// </summary>
        /// <param name="name">name of property</param>
        protected void OnPropertyChanged(string name)
        {
            // Raised only from the Position setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion
        /// <summary>
        /// Initalizes the border rectangle for multiple elements.
        /// </summary>
        private void Initialize()
        {
            // With no items, the name, header and background stay unset and only the placement
            // below runs.
            if (GroupItems.Any())
            {
                // Name and header come from the first item only; the header stays null unless that
                // item's configuration is an OutputCanSignalConfiguration or an
                // OutputConnectedSignalConfiguration.
                GroupName = _signalConfigurationManager.GetSignalConfigurationName(GroupItems[0].ToolBoxItem);
                var signalConfig = _signalConfigurationManager.GetSignalConfigurationFromToolboxItem(GroupItems[0].ToolBoxItem);
                if (signalConfig is OutputCanSignalConfiguration)
                {
                    GroupHeader = UIResources.Get<string>("RALSAVIA", "ExternalCanGroupHeader");
                }
                else if (signalConfig is OutputConnectedSignalConfiguration)
                {
                    GroupHeader = UIResources.Get<string>("RALSAVIA", "ConnectedGroupHeader");
                }

                // A single item that is not available in the configuration is enough to make the
                // whole frame transparent.
                if (GroupItems.Any(item => item.AvailiableInConfiguration.Equals(AvailiableInConfiguration.NotAvailiable)))
                {
                    ItemGroupBackgroundBrush = Application.Current.FindResource("TransparentBrushKey") as LinearGradientBrush;
                }
                else
                {
                    ItemGroupBackgroundBrush = Application.Current.FindResource("WhiteBrushKey") as LinearGradientBrush;
                }
            }
            // Left and Top still hold the unclamped constructor position here; SetPosition clamps
            // them on render.
            Canvas.SetLeft(this, Left);
            Canvas.SetTop(this, Top);
            BringToFront();
        }

        #region Events

        /// <summary>
        /// Event override, triggered at render, changes the position of element.
        /// Set its height and calls SetItemGroupSize
        /// </summary>
        /// <param name="drawingContext">drawingContext</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Both steps run on every render, so changed header text or item sizes are laid out
            // again without an explicit call.
            SetItemGroupSize();
            SetPosition(Position);
        }

        /// <summary>
        /// Event override, triggered when the mouse moves, handles drag and drop functionality
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only left-button drags move the border; plain hovering returns at once.
            if (Mouse.LeftButton != MouseButtonState.Pressed || (!_borderMoving && !_borderIsMoving))
                return;
            var dragCanvas = Utility.GetDesignerCanvas(this);
            // Without a canvas there is nothing to drag against, so the event is swallowed.
            if (dragCanvas == null)
            {
                e.Handled = true;
                return;
            }
            // All items within the group will be marked as moving
            if (!_borderIsMoving)
            {
                // On the first move of a drag, the mouse is captured so moves outside the border
                // still arrive here, and the canvas is told a group move is starting.
                Mouse.Capture(this, CaptureMode.Element);
                dragCanvas.MoveSelectedItemGroupBordersStart(this);
            }
            _borderIsMoving = true;
            // Get mouse position
            var point = e.GetPosition(dragCanvas);
            // New top-left is mouse minus grab offset: with offset (5,8) and mouse (120,60) it is
            // (115,52), and with _lastPosition (110,50) the delta handed to the canvas is (5,2).
            var y = point.Y - _dragOffset.Y;
            var x = point.X - _dragOffset.X;
            //The difference between the old mouse-position and the new mouse-position.
            var deltaMouse = new Point(x - _lastPosition.X, y - _lastPosition.Y);
            // Set the current mouse position to _lastPosition. This variable will be saved until next time this event is called.
            var p = new Point(x, y);
            dragCanvas.MoveSelectedItemGroupBorders(this, deltaMouse);
            _lastPosition = p;
            // Position keeps the unclamped point, while SetPosition clamps the drawn Left and Top
            // to the canvas.
            Position = p;
            SetPosition(p);
            // Every drag step marks the project as changed, even when clamping keeps the border in
            // place.
            Project.Instance.HasUnsavedChanges = true;
            e.Handled = true;
        }

        /// <summary>
        /// Event override, triggered when the mouse left button is clicked down.
        /// If CTRL-key is pressed it changes its own IsSelected value. Else IsSelected will be true.
        /// DeselectAllSelectedItems is called when the left mouse is clicked down and CTRL-key isn't pressed
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // Offset and last position are recorded before any early return, so the first drag
            // delta is measured from the border's current top-left.
            Point mousePosition = e.GetPosition(Parent as DesignerCanvas);
            _dragOffset = e.GetPosition(this);
            _lastPosition = new Point(mousePosition.X - _dragOffset.X, mousePosition.Y - _dragOffset.Y);
            _borderMoving = true;

            // When the parent is not a canvas, the event is logged and left unhandled.
            if (!(Parent is DesignerCanvas canvas))
            {
                LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("OnMouseLeftButtonDown(), canvas is null.");
                return;
            }

            // Selection changes only in plain editing; in simulation, scenario, time or fault
            // search mode the click is only consumed.
            if (!DesignerCanvas.SimulationMode && !DesignerCanvas.ScenarioMode && !DesignerCanvas.TimeMode && !DesignerCanvas.FaultSearchMode)
            {
                // Ctrl-click toggles this border without touching other selections.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    IsSelected = !IsSelected;
                    Focus();
                    e.Handled = true;
                    return;
                }

                // Clicking an already selected border keeps the current selection intact, so a
                // following drag starts from it.
                if (IsSelected)
                {
                    Focus();
                    e.Handled = true;
                    return;
                }

                // Otherwise the canvas's selected items and selected borders are cleared first,
                // then this border is selected.
                canvas.DeselectAllSelectedItems();
                canvas.SelectedItemGroupBorders.Clear();
                IsSelected = true;
                Focus();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Happens when the left mouse button is released.
        /// If it is moving the border it will result in an end to all items within group moving phase.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Capture is released on every button-up, even when no drag happened.
            Mouse.Capture(null);
            _borderMoving = false;
            // Done is reported only when a move actually started, and the flag reset makes the
            // next drag report start again.
            if (_borderIsMoving)
            {
                DesignerCanvas?.MoveSelectedItemGroupBordersDone(this);
                _borderIsMoving = false;
            }
        }

        #endregion
        #region Helpmethods

        /// <summary>
        /// Sets the Item Group Border and the item Groups Items to its given position.
        ///  Acutal Left and Top has to be set, to decide alignment of elements
        /// </summary>
        /// <param name="position">position</param>
        public void SetPosition(Point position)
        {
            // Without a canvas, neither Left and Top nor the items change.
            var designerCanvas = Utility.GetDesignerCanvas(this);
            if (designerCanvas == null)
            {
                return;
            }

            Top = position.Y;
            Left = position.X;

            // Clamps run in order: not below zero, not left of StartPositionForArea3, then not
            // past the canvas's bottom or right edge; the edge checks run last, so they win when
            // the canvas is smaller than the border.
            if (Top < 0)
            {
                Top = 0;
            }

            if (Left < 0)
            {
                Left = 0;
            }

            Left = Left > designerCanvas.StartPositionForArea3 ? Left : designerCanvas.StartPositionForArea3;

            if (Top > designerCanvas.ActualHeight - ActualHeight)
            {
                Top = designerCanvas.ActualHeight - ActualHeight;
            }

            if (Left > designerCanvas.ActualWidth - ActualWidth)
            {
                Left = designerCanvas.ActualWidth - ActualWidth;
            }

            Canvas.SetTop(this, Top);
            Canvas.SetLeft(this, Left);

            // Items start 20 px below Top plus the header and name heights plus 10 px; each
            // following item goes below the previous heights plus 10 px per index.
            double maxPaddingBetweenItems = 20;
            double singleLinePadding = 10;
            // Template parts are looked up by name on each call; before the template is applied
            // both are null and the header offset stays 0.
            var headerTextBlock = Template.FindName("GroupHeaderTextBlock", this) as TextBlock;
            var groupTextBlock = Template.FindName("GroupNameTextBlock", this) as TextBlock;
            double dynamicHeaderOffset = 0;

            if (headerTextBlock != null && groupTextBlock != null)
            {
                headerTextBlock.UpdateLayout();
                groupTextBlock.UpdateLayout();
                dynamicHeaderOffset = headerTextBlock.ActualHeight + groupTextBlock.ActualHeight + singleLinePadding;
            }
            maxPaddingBetweenItems += dynamicHeaderOffset;

            // With Top 100 and header and name 16 px each, the start offset is 62, so the first
            // item goes to 162; at 30 px high, the second goes to 100 + 92 + 10 = 202.
            int index = 0;
            foreach (var item in GroupItems)
            {
                item.Top = Top + maxPaddingBetweenItems + index * singleLinePadding;
                // Items sit 10 px left of the border's left edge.
                item.Left = Left - singleLinePadding;
                maxPaddingBetweenItems += item.ActualHeight;
                Canvas.SetTop(item, item.Top);
                Canvas.SetLeft(item, item.Left);
                index++;
            }
        }

        /// <summary>
        /// Sets the Item Group Border´s Height and Width.
        /// Height is the height of the items, width the width of the largest item in each item group.
        /// Padding is added.
        /// </summary>
        public void SetItemGroupSize()
        {
            var headerTextBlock = Template.FindName("GroupHeaderTextBlock", this) as TextBlock;
            var groupTextBlock = Template.FindName("GroupNameTextBlock", this) as TextBlock;
            double minGroupHeight = 0;

            double largestWidth = 0;
            const double singleLinePadding = 10;
            const double doubleLinePadding = 20; //NOSONAR
            double groupBorderPadding = 3; //NOSONAR
            double dynamicOffset = 0;
            if (headerTextBlock != null && groupTextBlock != null)
            {
                headerTextBlock.UpdateLayout();
                groupTextBlock.UpdateLayout();
                // The header band is both text heights plus 30 px of padding; it stays 0 until the
                // template parts exist.
                dynamicOffset = headerTextBlock.ActualHeight + groupTextBlock.ActualHeight + singleLinePadding + doubleLinePadding;
            }

            var tempHeight = dynamicOffset;

            foreach (var item in GroupItems)
            {
                // Width follows the widest item, minus 3 px:
                // widths 100 then 90 give 97, since 90 < 97 leaves it unchanged.
                if (item.ActualWidth - groupBorderPadding > largestWidth)
                    largestWidth = item.ActualWidth - groupBorderPadding;

                tempHeight += item.ActualHeight;
            }

            // With header and name 16 px each the offset is 62; two 30 px items add 60 and 2 × 10
            // px padding, making BorderHeight 142.
            minGroupHeight = tempHeight + GroupItems.Count * singleLinePadding;
            BorderHeight = minGroupHeight;
            BorderWidth = largestWidth;
        }

        /// <summary>
        /// When ItemGroup is rendered or mouse enters it, its ZIndex is being changed to the top.
        /// </summary>
        private void BringToFront()
        {
            // Only UIItem children of the constructor's canvas are compared, and each comparison
            // uses the border's current z-index, so it only climbs.
            foreach (var uiItem in DesignerCanvas.Children.OfType<UIItem>())
            {
                //ZIndex of the canvas child, at least one
                var zIndexTopElement = Math.Max(1, Panel.GetZIndex(uiItem));

                //If itemgroup has smaller ZIndex than canvas child, set ZIndex of itemgroup above it and all its children one above that
                if (zIndexTopElement > Panel.GetZIndex(this))
                {
                    // A UIItem at z 3 lifts a border at 0 to 4 and its items to 5, keeping the
                    // items drawn over their own frame.
                    Panel.SetZIndex(this, zIndexTopElement + 1);
                    foreach (var item in GroupItems)
                    {
                        Panel.SetZIndex(item, zIndexTopElement + 2);
                    }
                }
            }
        }

        #endregion Helpmethods

        /// <summary>
        /// Triggers when mouse leave the element, reorders all item groups´ and their items ZIndex
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Don't reorder the ZIndex if its selected
            if (IsSelected)
                return;

            base.OnMouseLeave(e);

            // Borders are renumbered in canvas child order to 2, 4, 6 …, with each group's items
            // one above their border, so later groups draw over earlier ones.
            int zIndex = 1;

            foreach (ItemGroupBorder itemGroup in DesignerCanvas.Children.OfType<ItemGroupBorder>())
            {
                Panel.SetZIndex(itemGroup, zIndex + 1);
                foreach (var item in itemGroup.GroupItems)
                {
                    Panel.SetZIndex(item, Panel.GetZIndex(itemGroup) + 1);
                }
                zIndex = zIndex + 2;
            }
        }

        /// <summary>
        /// Triggers when mouse enter the element, calls BringToFront and sets _borderMoving to false.
        /// BringToFront will reorder the ZIndex to make the object visible.
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            _borderMoving = false;
            // Hovering lifts this group above the canvas's UIItems.
            BringToFront();
        }
    }
}
