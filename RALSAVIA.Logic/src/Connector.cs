/*
 * Draws one pin of a block on the designer canvas and carries its state: direction, signal type,
 * unit, the current analog value and its on-screen position. Each layout pass measures the pin
 * relative to the canvas, stores that point in Position for wires to attach to, and re-renders the
 * value. The value is converted into PresentationUnit (the user's chosen unit, falling back to the
 * unit of the underlying IConnector) and written to OutputValue and UnitPresentation, or pushed to
 * the parent block when it is a constant. Pressing and moving the mouse on the pin starts a wire
 * drag by placing a ConnectorAdorner on the canvas and giving it mouse capture. GetInfo packs the
 * parent block's bounds and this pin's data into a ConnectorInfo for wire routing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Infrastructure.Serialize.Project.Model.Interface;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.HelpClasses;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System.ComponentModel;

namespace Ixrano.RALSAVIA.Logic
{
    [TemplatePart(Name = "PART_ResetNameMenuItem", Type = typeof(MenuItem))]
    [TemplatePart(Name = "PART_ChangeNameMenuItem", Type = typeof(MenuItem))]
    public class Connector : System.Windows.Controls.Control, INotifyPropertyChanged
    {
        public static readonly DependencyProperty DirectionProperty = DependencyProperty.Register("Direction", typeof(IoDirection), typeof(Connector), new PropertyMetadata(IoDirection.Out));
        public static readonly DependencyProperty VisualizeProperty = DependencyProperty.Register("Visualize", typeof(bool), typeof(Connector), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowNamePresentationProperty = DependencyProperty.Register("ShowNamePresentation", typeof(bool), typeof(Connector), new PropertyMetadata(true));
        public static readonly DependencyProperty SignalTypeProperty = DependencyProperty.Register("SignalType", typeof(SignalType), typeof(Connector), new UIPropertyMetadata(SignalType.Analogue));
        public static readonly DependencyProperty InputTypeProperty = DependencyProperty.Register("InputType", typeof(ConnectorUsage), typeof(Connector));
        public static readonly DependencyProperty UnitPresentationProperty = DependencyProperty.Register("UnitPresentation", typeof(string), typeof(Connector), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty OutputValueProperty = DependencyProperty.Register("OutputValue", typeof(string), typeof(Connector), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty NamePresentationProperty = DependencyProperty.Register("NamePresentation", typeof(string), typeof(Connector), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Canvas point where wires attach; written only by ConnectorLayoutUpdated through the
        /// private setter.
        /// </summary>
        private Point _position;
        protected GraphicalState _graphicalState;
        protected string _id;
        protected Measure _analogState;
        private IConnector _connector;
        /// <summary>
        /// User-chosen display unit; null means use Unit from the underlying IConnector.
        /// </summary>
        private Unit _presentationUnit;

        /// <summary>
        /// Points the default style key at this type so the control picks up its own template
        /// instead of the base Control one.
        /// </summary>
        static Connector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Connector), new FrameworkPropertyMetadata(typeof(Connector)));
        }

        /// <summary>
        /// A new pin always gets a fresh Guid as Id, and ConnectionManager matches links by this
        /// Id.
        /// </summary>
        public Connector()
        {
            _id = Guid.NewGuid().ToString();
            Initialize();
        }

        public Connector(IConnector connector)
        {
            InterfaceConnector = connector;
            _id = Guid.NewGuid().ToString();
            Initialize();
        }

        /// <summary>
        /// Name, Id and Direction come from the stored data; no IConnector is attached here, so
        /// Unit stays null until InterfaceConnector is set.
        /// </summary>
        public Connector(ISConnector deserializedConnector)
        {
            CreateElementFromXml(deserializedConnector);
            Initialize();
        }
        /// <summary>
        /// Reuses the source pin's Id rather than making a new one, so the copy and the original
        /// are matched to the same link by ConnectionManager.
        /// </summary>
        public Connector(Connector connector)
        {
            InterfaceConnector = connector.InterfaceConnector;
            Direction = connector.Direction;
            InputType = connector.InputType;
            _id = connector.Id;
            Initialize();
        }
        /// <summary>
        /// Every constructor ends here, so each pin starts inactive and re-measures itself after
        /// every layout pass.
        /// </summary>
        private void Initialize()
        {
            GraphicalState = GraphicalState.NotActive;
            LayoutUpdated += ConnectorLayoutUpdated;
        }

        /// <summary>
        /// Runs on every layout pass. Takes the pin's top-left corner in canvas coordinates, moves
        /// it down by half the height, and for outputs right by the full width, giving the middle
        /// of the outer edge. Example: an output pin at (100, 50) sized 10 by 8 gets Position (110,
        /// 54). The value display is refreshed here too, so it tracks unit or value changes made
        /// before layout. Nothing happens while the pin is not inside a designer canvas.
        /// </summary>
        private void ConnectorLayoutUpdated(object sender, EventArgs eventArgs)
        {
            var canvas = Utility.GetDesignerCanvas(this);
            if (canvas != null)
            {
                // get center position of this Connector relative to the DesignerCanvas
                var p = TransformToAncestor(canvas).Transform(new Point(0d, 0d));
                p.Y += ActualHeight / 2;
                if (Direction == IoDirection.Out)
                {
                    p.X += ActualWidth;
                }
                Position = p;
                UpdateUnitPresentation();
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var resetMenuItem = Template.FindName("PART_ResetNameMenuItem", this) as MenuItem;
            if (resetMenuItem != null)
            {
                resetMenuItem.Click += ResetNameMenuItemClick;
            }
            var changeMenuItem = Template.FindName("PART_ChangeNameMenuItem", this) as MenuItem;
            if (changeMenuItem != null)
            {
                changeMenuItem.Click += ChangeNameMenuItemClick;
            }
        }

        /// <summary>
        /// Turns AnalogState into display text. Digital, non-instrument output blocks drop their
        /// unit override first. When the value and the display unit measure the same physical
        /// quantity, the value is converted and formatted with at most three decimals, e.g. 2.34567
        /// becomes "2.346". A millivolt value shown in rpm is read as that many rpm without
        /// scaling, so 1500 mV shows as 1500 rpm. Any other mismatch throws
        /// InvalidOperationException.
        /// </summary>
        private void UpdateUnitPresentation()
        {
            if (ParentUiItem is UIOutput && !ParentUiItem.IsAnalog && !ParentUiItem.IsInstrument)
            {
                // Goes through the setter, which clears only the override; the getter still falls
                // back to Unit afterwards.
                PresentationUnit = null;
            }

            if (AnalogState != null && PresentationUnit != null)
            {
                var millivolt = UnitManager.GetUnit("Millivolt");
                var rpm = UnitManager.GetUnit("Rpm");
                if (AnalogState.Unit.PhysicalQuantity != PresentationUnit.PhysicalQuantity)
                {
                    if (AnalogState.Unit.PhysicalQuantity == millivolt.PhysicalQuantity && PresentationUnit.PhysicalQuantity == rpm.PhysicalQuantity)
                    {
                        // Reuses the millivolt number unchanged as an rpm amount, then converts it
                        // to the display unit, which measures the same quantity as rpm.
                        var measFreq = new Measure(rpm, AnalogState.Value);
                        UnitPresentation = UnitManager.GetPresentationName(PresentationUnit);
                        OutputValue = measFreq[PresentationUnit].Value.ToDecimal().ToString("0.###");
                        return;
                    }
                    throw new InvalidOperationException("It is illegal to convert " + AnalogState.Unit.Name + " values to " + PresentationUnit.Name);
                }
                var inPresentationUnit = AnalogState[PresentationUnit];
                UnitPresentation = UnitManager.GetPresentationName(inPresentationUnit.Unit);
                OutputValue = inPresentationUnit.Value.ToDecimal().ToString("0.###");
                // A constant block also shows the formatted value on its own face.
                var constant = ParentUiItem as UIConstant;
                if (constant != null)
                {
                    constant.ValuePresentation = OutputValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            else
            {
                UnitPresentation = PresentationUnit != null ? UnitManager.GetPresentationName(PresentationUnit) : "";
                var constant = ParentUiItem as UIConstant;
                if (constant != null)
                {
                    if (UnitPresentation == "" && constant.InternalState.State == 0 && constant.ShowConstantImage)
                    {
                        constant.ValuePresentation = "C";
                    }
                    else
                    {
                        constant.ValuePresentation = constant.InternalState.PresentationValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        constant.ShowConstantImage = false;
                    }
                }
                else
                {
                    OutputValue = string.Empty;
                }
            }
        }
        private void ChangeNameMenuItemClick(object sender, RoutedEventArgs e)
        {
        }

        private void ResetNameMenuItemClick(object sender, RoutedEventArgs e)
        {
        }

        public IoDirection Direction
        {
            get { return (IoDirection) GetValue(DirectionProperty); }
            set { SetValue(DirectionProperty, value); }
        }

        public bool Visualize
        {
            get { return (bool) GetValue(VisualizeProperty); }
            set { SetValue(VisualizeProperty, value); }
        }

        public bool ShowNamePresentation
        {
            get { return (bool)GetValue(ShowNamePresentationProperty); }
            set { SetValue(ShowNamePresentationProperty, value); }
        }

        public SignalType SignalType
        {
            get { return (SignalType)GetValue(SignalTypeProperty); }
            set { SetValue(SignalTypeProperty, value); }
        }

        public ConnectorUsage InputType
        {
            get { return (ConnectorUsage)GetValue(InputTypeProperty); }
            set { SetValue(InputTypeProperty, value); }
        }

        public Unit Unit => (Unit) InterfaceConnector?.Unit;

        /// <summary>
        /// The getter falls back to Unit, so it is null only when there is neither an override nor
        /// an attached IConnector. Setting the same value again is ignored; any real change
        /// re-renders the display at once.
        /// </summary>
        public Unit PresentationUnit
        {
            get
            {
                return _presentationUnit ?? Unit;
            }
            set
            {
                if (value == _presentationUnit)
                {
                    return;
                }

                _presentationUnit = value;

                UpdateUnitPresentation();
            }
        }

        public string UnitPresentation
        {
            get
            {
                return (string)GetValue(UnitPresentationProperty);
            }
            set
            {
                SetValue(UnitPresentationProperty, value);
            }
        }

        public string OutputValue
        {
            get { return (string)GetValue(OutputValueProperty); }
            set { SetValue(OutputValueProperty, value); }
        }

        public string NamePresentation
        {
            get
            {
                return (string)GetValue(NamePresentationProperty);
            }
            set
            {
                SetValue(NamePresentationProperty, value);
            }
        }

        public bool IsConnected { get; set; }
        public string Name { get; set;}

        public virtual string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public UIItem ParentUiItem { get; set; }

        /// <summary>
        /// Attaching an IConnector copies its signal type into the SignalType dependency property
        /// and raises PropertyChanged for it. Setting null leaves the current SignalType as it is.
        /// </summary>
        public IConnector InterfaceConnector
        {
            get
            {
                return _connector;
            }
            set
            {
                _connector = value;
                if (_connector == null)
                {
                    return;
                }
                SignalType = _connector.SignalType;
                OnPropertyChanged(SignalTypeProperty.Name);
            }
        }

        public virtual GraphicalState GraphicalState
        {
            get { return _graphicalState; }
            set { _graphicalState = value; }
        }

        /// <summary>
        /// Every assignment, including null from ResetState, re-renders the display, which can
        /// throw if the units cannot be converted.
        /// </summary>
        public virtual Measure AnalogState
        {
            get
            {
                return _analogState;
            }
            set
            {
                _analogState = value;
                UpdateUnitPresentation();
            }
        }

        /// <summary>
        /// With no value this gives zero in the display unit, or null when there is no unit; with
        /// no unit it gives the raw value; otherwise it gives the value converted to the display
        /// unit.
        /// </summary>
        public Measure AnalogPresentationState
        {
            get
            {
                if (AnalogState == null)
                {
                    return PresentationUnit?.Zero;
                }
                if (PresentationUnit == null)
                {
                    return AnalogState;
                }
                return AnalogState[PresentationUnit];
            }
        }

        public Point Position
        {
            get
            {
                return _position;
            }
            private set
            {
                if (_position == value)
                {
                    return;
                }

                _position = value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Straight-line distance from the pin's attach point to the given canvas point.
        /// </summary>
        public double CalculateDistanceFromGivenPoint(Point point)
        {
            double diffX = point.X-Position.X;
            double diffY = point.Y-Position.Y;
            return Math.Sqrt(diffX * diffX + diffY * diffY);
        }

        public void ResetState()
        {
            GraphicalState = GraphicalState.NotActive;
            AnalogState = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Holding the left button while moving starts a wire drag. The new adorner takes mouse
        /// capture, so later moves and the button release go to it instead of this pin until
        /// capture is released.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                var designer = Utility.GetDesignerCanvas(this);
                if (designer != null)
                {
                    var adornerLayer = AdornerLayer.GetAdornerLayer(designer);
                    if (adornerLayer != null)
                    {
                        var adorner = new ConnectorAdorner(designer, this) { Visibility = System.Windows.Visibility.Visible };
                        adornerLayer.Add(adorner);
                        System.Windows.Input.Mouse.Capture(adorner);

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases any mouse capture and marks the click handled, so it does not bubble up to the
        /// parent block.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            System.Windows.Input.Mouse.Capture(null);
            e.Handled = true;
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Visualize = true;
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Visualize = false;
        }

        protected void CreateElementFromXml(ISConnector deserializedConnector)
        {
            Name = deserializedConnector.Name;
            Id = deserializedConnector.ID;
            Direction = deserializedConnector.Direction;
        }

        protected override System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return new System.Windows.Automation.Peers.FrameworkElementAutomationPeer(this);
        }

        public enum ConnectorOrientation
        {
            None,
            Left,
            Top,
            Right,
            Bottom
        }

        /// <summary>
        /// Position of this pin within its parent block, or -1 when it has no parent.
        /// </summary>
        public int GetConnectorIndexOnParent => ParentUiItem?.GetIndexOfConnector(this) ?? -1;

        public string GetParentID => ParentUiItem?.ID ?? string.Empty;

        internal struct ConnectorInfo
        {
            public double DesignerItemLeft { get; set; }
            public double DesignerItemTop { get; set; }
            public Size DesignerItemSize { get; set; }
            public Point Position { get; set; }
            public int Index { get; set; }
            public IoDirection Direction { get; set; }
            public ConnectorOrientation Orientation { get; set; }
            public UIItem Parent { get; set; }
        }


        public ConnectorOrientation Orientation { get; set; }
        /// <summary>
        /// Needs ParentUiItem set. Function-object blocks report a box 16 units further left and 28
        /// wider than the block, leaving 12 on the right. A multiplex AND or OR block inside a
        /// group uses the group border's box, moved left by 16 plus 8 per place of the block in the
        /// group; for example the third block, index 2, starts 32 left of the border. Any other
        /// block reports its own canvas box. If several group borders hold the block, the last one
        /// found wins.
        /// </summary>
        internal ConnectorInfo GetInfo()
        {
            var canvas = Utility.GetDesignerCanvas(ParentUiItem);
            ConnectorInfo connectorInfo = default(ConnectorInfo);

            if (ParentUiItem is UIFunctionObject || ParentUiItem is UIFunctionObjectIxranoDefined || ParentUiItem is UISwitchFunctionObjectIxranoDefined)
            {
                connectorInfo.DesignerItemLeft = Canvas.GetLeft(ParentUiItem) - 16;
                connectorInfo.DesignerItemTop = Canvas.GetTop(ParentUiItem);
                connectorInfo.DesignerItemSize = new Size(ParentUiItem.ActualWidth + 28, ParentUiItem.ActualHeight);
            }
            else if (ParentUiItem.Type.Equals(ItemType.AND) || ParentUiItem.Type.Equals(ItemType.OR))
            {
                connectorInfo.DesignerItemLeft = Canvas.GetLeft(ParentUiItem);
                connectorInfo.DesignerItemTop = Canvas.GetTop(ParentUiItem);
                connectorInfo.DesignerItemSize = new Size(ParentUiItem.ActualWidth, ParentUiItem.ActualHeight);

                foreach (var itemGroupBorder in canvas.Children.OfType<ItemGroupBorder>())
                {
                    var groupBorder = itemGroupBorder;
                    if (groupBorder != null && groupBorder.GroupItems.Contains(ParentUiItem))
                    {
                        connectorInfo.DesignerItemLeft = Canvas.GetLeft(itemGroupBorder) - 16 - (8 * (groupBorder.GroupItems.IndexOf(ParentUiItem)));
                        connectorInfo.DesignerItemTop = Canvas.GetTop(itemGroupBorder);
                        connectorInfo.DesignerItemSize = new Size(itemGroupBorder.ActualWidth + 28, itemGroupBorder.ActualHeight);
                    }
                }
            }
            else
            {
                connectorInfo.DesignerItemLeft = Canvas.GetLeft(ParentUiItem);
                connectorInfo.DesignerItemTop = Canvas.GetTop(ParentUiItem);
                connectorInfo.DesignerItemSize = new Size(ParentUiItem.ActualWidth, ParentUiItem.ActualHeight);
            }

            connectorInfo.Orientation = Orientation;
            connectorInfo.Direction = Direction;
            connectorInfo.Position = Position;
            connectorInfo.Index = GetConnectorIndexOnParent;
            connectorInfo.Parent = ParentUiItem;
            return connectorInfo;
        }
    }
}
