/*
 * Draws one wire between two connectors on the designer canvas and keeps it matched to them, by
 * subscribing to both connectors' PropertyChanged and recomputing its route whenever either one
 * changes. RecalculatePosition places the element at the source position and stores the target as
 * an offset from it. PositionConnection then builds the fallback vertex list, UpdatePathGeometry
 * turns either a routed path or that list into a rounded PathGeometry, and the stroke brushes are
 * chosen by signal kind. In simulation or fault search the stroke gets a moving gradient and pulse
 * margins. Validation reads the errors of the linked interface connection and builds ErrorText
 * from them.
 */
namespace Ixrano.RALSAVIA.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Obvavia;
    using Obvavia.Errors;
    using Obvavia.Graph;
    using HelpClasses;
    using Infrastructure;
    using Interface;
    using UIItems;

    public class Connection : Control, IErrorData
    {
        /// <summary>
        /// Vertices that were last turned into PathGeometry, either from the router or from the
        /// fallback list built in PositionConnection.
        /// </summary>
        private List<Point> _linePoints;

        /// <summary>
        /// Canvas position of the element after RecalculatePosition, one unit left of the source
        /// connector.
        /// </summary>
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register(
            "StartPoint", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// Point0 to Point5 are the vertices of the fallback route, relative to StartPoint; the
        /// straight case sets only Point0, Point2, Point3 and Point5.
        /// </summary>
        public static readonly DependencyProperty Point0Property = DependencyProperty.Register(
            "Point0", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty Point1Property = DependencyProperty.Register(
            "Point1", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty Point2Property = DependencyProperty.Register(
            "Point2", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty Point3Property = DependencyProperty.Register(
            "Point3", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty Point4Property = DependencyProperty.Register(
            "Point4", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty Point5Property = DependencyProperty.Register(
            "Point5", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// The default value in this metadata is a single PathGeometry instance, which every
        /// Connection shares until its own PathGeometry is set.
        /// </summary>
        public static readonly DependencyProperty PathGeometryProperty = DependencyProperty.Register(
            "PathGeometry",
            typeof(PathGeometry),
            typeof(Connection),
            new UIPropertyMetadata(new PathGeometry()));

        /// <summary>
        /// Target position expressed as an offset from StartPoint, so the drawn route always starts
        /// at the local origin.
        /// </summary>
        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register(
            "EndPoint", 
            typeof(Point), 
            typeof(Connection), 
            new UIPropertyMetadata(new Point(0, 0)));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", 
            typeof(bool), 
            typeof(Connection), 
            new UIPropertyMetadata(false));

        /// <summary>
        /// Set to true when either end carries an analog or mixed-logical signal.
        /// </summary>
        public static readonly DependencyProperty IsAnalogConnectionProperty = DependencyProperty.Register(
            "IsAnalogConnection",
            typeof(bool),
            typeof(Connection),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", 
            typeof(bool), 
            typeof(Connection), 
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty AnalogStateProperty = DependencyProperty.Register(
            "AnalogState",
            typeof(int),
            typeof(Connection),
            new UIPropertyMetadata(0));

        public static readonly DependencyProperty SignalTypeProperty = DependencyProperty.Register(
            "SignalType", 
            typeof(SignalType), 
            typeof(Connection), 
            new UIPropertyMetadata(SignalType.Unknown));

        /// <summary>
        /// Both brushes use absolute mapping with repeat spread, so their gradient follows the
        /// line's own coordinates.
        /// </summary>
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
            "Stroke", 
            typeof(LinearGradientBrush), 
            typeof(Connection), 
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty FlowStrokeProperty = DependencyProperty.Register(
            "FlowStroke",
            typeof(LinearGradientBrush),
            typeof(Connection),
            new PropertyMetadata(null));

        public static readonly DependencyProperty HasErrorsProperty = DependencyProperty.Register(
            "HasErrors",
            typeof(bool),
            typeof(Connection),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty FaultSearchModeProperty =
            DependencyProperty.Register(
                "FaultSearchMode", typeof(bool), typeof(Connection), new PropertyMetadata(false));

        public static readonly DependencyProperty SimulationModeProperty =
            DependencyProperty.Register(
                "SimulationMode", typeof(bool), typeof(Connection), new PropertyMetadata(false));
                
        public static readonly DependencyProperty ErrorTextProperty = DependencyProperty.Register(
            "ErrorText",
            typeof(string),
            typeof(Connection),
            new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// The two pulse margins are half-unit offsets; SetPulseConnectionMargin sets them while
        /// fault search is active.
        /// </summary>
        public static readonly DependencyProperty PulseConnectionTopMarginProperty = DependencyProperty.Register(
            "PulseConnectionTopMargin", 
            typeof(Thickness), 
            typeof(Connection), 
            new UIPropertyMetadata(new Thickness(0)));

        public static readonly DependencyProperty PulseConnectionBottomMarginProperty = DependencyProperty.Register(
            "PulseConnectionBottomMargin", 
            typeof(Thickness), 
            typeof(Connection), 
            new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Tunnel routing means the event starts at the root of the tree and travels down to this
        /// connection.
        /// </summary>
        public static readonly RoutedEvent NotificationEvent = EventManager.RegisterRoutedEvent(
            "Notification", 
            RoutingStrategy.Tunnel, 
            typeof(RoutedEventHandler), 
            typeof(Connection));

        private Connector _source;

        /// <summary>
        /// Occurs when a notification should be shown.
        /// </summary>
        public event RoutedEventHandler Notification
        {
            add { AddHandler(NotificationEvent, value); }
            remove { RemoveHandler(NotificationEvent, value); }
        }

        /// <summary>
        /// The connectors are stored and marked connected only when both are given; with either one
        /// null the wire has no ends, and Initialize subscribes to nothing.
        /// </summary>
        public Connection(Connector source, Connector target)
        {
            if (source != null && target != null)
            {
                Source = source;
                Target = target;

                Source.IsConnected = true;
                Target.IsConnected = true;
            }

            Initialize();
            Loaded += ConnectionLoaded;
            Unloaded += ConnectionUnloaded;
        }

        private void ConnectionLoaded(object sender, RoutedEventArgs e)
        {
            ConnectionUnloaded(sender, e);
            if (Source != null)
                Source.PropertyChanged += ConnectorPropertyChanged;
            if (Target != null)
                Target.PropertyChanged += ConnectorPropertyChanged;
            RecalculatePosition();
        }

        private void ConnectionUnloaded(object sender, RoutedEventArgs e)
        {
            if (Source != null)
                Source.PropertyChanged -= ConnectorPropertyChanged;
            if (Target != null)
                Target.PropertyChanged -= ConnectorPropertyChanged;
        }

        /// <summary>
        /// Removes the handlers that Initialize attached to each connector's PropertyChanged.
        /// </summary>
        ~Connection()
        {
            if (Source != null)
            {
                Source.PropertyChanged -= ConnectorPropertyChanged;
            }

            if (Target != null)
            {
                Target.PropertyChanged -= ConnectorPropertyChanged;
            }
        }

        public LinearGradientBrush Stroke
        {
            get { return (LinearGradientBrush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        public LinearGradientBrush FlowStroke
        {
            get { return (LinearGradientBrush)GetValue(FlowStrokeProperty); }
            set { SetValue(FlowStrokeProperty, value); }
        }

        public string ErrorText
        {
            get { return (string)GetValue(ErrorTextProperty); }
            set { SetValue(ErrorTextProperty, value); }
        }

        public bool HasErrors
        {
            get { return (bool)GetValue(HasErrorsProperty); }
            set { SetValue(HasErrorsProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsAnalogConnection
        {
            get { return (bool)GetValue(IsAnalogConnectionProperty); }
            set { SetValue(IsAnalogConnectionProperty, value); }
        }

        public int AnalogState
        {
            get { return (int)GetValue(AnalogStateProperty); }
            set { SetValue(AnalogStateProperty, value); }
        }

        public SignalType SignalType
        {
            get { return (SignalType)GetValue(SignalTypeProperty); }
            set { SetValue(SignalTypeProperty, value); }
        }

        /// <summary>
        /// Plain CLR flag; when true, OnMouseLeftButtonUp returns early and does not release mouse
        /// capture.
        /// </summary>
        public bool IsLocked { get; set; }

        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public Point Point0
        {
            get { return (Point)GetValue(Point0Property); }
            set { SetValue(Point0Property, value); }
        }

        public Point Point1
        {
            get { return (Point)GetValue(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public Point Point2
        {
            get { return (Point)GetValue(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public Point Point3
        {
            get { return (Point)GetValue(Point3Property); }
            set { SetValue(Point3Property, value); }
        }

        public Point Point4
        {
            get { return (Point)GetValue(Point4Property); }
            set { SetValue(Point4Property, value); }
        }

        public Point Point5
        {
            get { return (Point)GetValue(Point5Property); }
            set { SetValue(Point5Property, value); }
        }

        public PathGeometry PathGeometry
        {
            get { return (PathGeometry)GetValue(PathGeometryProperty); }
            set { SetValue(PathGeometryProperty, value); }
        }

        public Thickness PulseConnectionTopMargin
        {
            get { return (Thickness)GetValue(PulseConnectionTopMarginProperty); }
            set { SetValue(PulseConnectionTopMarginProperty, value); }
        }

        public Thickness PulseConnectionBottomMargin
        {
            get { return (Thickness)GetValue(PulseConnectionBottomMarginProperty); }
            set { SetValue(PulseConnectionBottomMarginProperty, value); }
        }

        public bool FaultSearchMode
        {
            get { return (bool)GetValue(FaultSearchModeProperty); }
            set { SetValue(FaultSearchModeProperty, value); }
        }

        public bool SimulationMode
        {
            get { return (bool)GetValue(SimulationModeProperty); }
            set { SetValue(SimulationModeProperty, value); }
        }

        public Connector Source
        {
            get
            {
                return _source;
            }

            // Copies the connector's signal kind on every assignment, so the wire takes its
            // SignalType from the source end.
            set
            {
                _source = value; 
                SignalType = _source.SignalType;
            }
        } 

        public Connector Target { get; set; }

        public IConnection InterfaceConnection
        {
            // Null when there is no source; otherwise it is whatever the source's interface
            // connector is linked to, and the error members read from it.
            get { return Source?.InterfaceConnector.ConnectedTo; }
        }

        /// <summary>
        /// Gives the wire its idle look: z-index 0, hit-testable, plain light-gray stroke and
        /// white-to-gray flow brush, until PositionConnection recolours it.
        /// </summary>
        private void Initialize()
        {
            Panel.SetZIndex(this, 0);
            IsHitTestVisible = true;

            Stroke = new LinearGradientBrush(Colors.LightGray, Colors.LightGray, 0)
                         {
                             MappingMode = BrushMappingMode.Absolute,
                             SpreadMethod = GradientSpreadMethod.Repeat
                         };
            FlowStroke = new LinearGradientBrush(Colors.White, Colors.LightGray, 0)
                             {
                                 MappingMode = BrushMappingMode.Absolute,
                                 SpreadMethod = GradientSpreadMethod.Repeat
                             };

            // These subscriptions drive every later reroute through ConnectorPropertyChanged.
            if (Source != null) 
                Source.PropertyChanged += ConnectorPropertyChanged;
            if (Target != null)
                Target.PropertyChanged += ConnectorPropertyChanged;
        }

        /// <summary>
        /// Needs both connectors, because it resets each end after clearing the active flag.
        /// </summary>
        public void ResetState()
        {
            IsActive = false;

            Source.ResetState();
            Target.ResetState();
        }

        /// <summary>
        /// Any connector property change, such as a move, reroutes the wire.
        /// </summary>
        private void ConnectorPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RecalculatePosition();

            // SignalTypeProperty.Name is "SignalType", so a change of that name on the source end
            // is copied onto the wire.
            if (sender == Source && e.PropertyName == SignalTypeProperty.Name)
            {
                SignalType = Source.SignalType;
            }
        }

        public void SetZIndex(int index)
        {
            Panel.SetZIndex(this, index);
        }

        /// <summary>
        /// While locked the base handler is skipped and capture is kept.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (IsLocked)
            {
                return;
            }

            base.OnMouseLeftButtonUp(e);
            Mouse.Capture(null);
        }
        
        /// <summary>
        /// Clicks select the wire only in plain editing; in simulation, fault search, scenario or
        /// time mode the click is ignored and left unhandled.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            DesignerCanvas designer = Utility.GetDesignerCanvas(this);

            if (designer != null)
            {
                if (designer.SimulationMode || designer.FaultSearchMode || designer.ScenarioMode ||
                    designer.TimeMode)
                {
                    return;
                }

                // Only the left Ctrl key adds to the current selection; without it every other
                // selected item is cleared first.
                if (!Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    designer.DeselectAllSelectedItems();
                }

                IsSelected = true;
                // Marks the click as consumed so it is not handled again further up the tree.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Works out which route shape applies and where the element sits on the canvas, then hands
        /// off to PositionConnection.
        /// </summary>
        public void RecalculatePosition()
        {
            bool inSameFunctionObject = false;
            bool goingInside = false;
            UIItem uiItem = null;

            if (Source != null && Target != null)
            {
                StartPoint = Source.Position;
                EndPoint = Target.Position;

                // Two ends on the same parent item make a self-loop, which is routed around that
                // item.
                if ((Source != null && Target != null) && (Source.ParentUiItem.Equals(Target.ParentUiItem)))
                {
                    inSameFunctionObject = true;
                }

                // goingInside becomes true when either end is a function object's Entry connector;
                // UpdatePathGeometry then skips the router and draws the fallback list.
                if (Source is FunctionObjectConnector || Target is FunctionObjectConnector)
                {
                    FunctionObjectConnector connector = Source as FunctionObjectConnector;
                    FunctionObjectConnector connectorTarget = Target as FunctionObjectConnector;
                    if ((connector != null && connector.Location == FunctionConnectorLocation.Inside) ||
                        (connectorTarget != null && connectorTarget.Location == FunctionConnectorLocation.Inside))
                    {
                        goingInside = true;
                    }
                }

                // uiItem is set when both parents are function objects or when the ends share one
                // parent, but the self-loop shape is used only in the second case.
                if ((Source.ParentUiItem is UIFunctionObject && Target.ParentUiItem is UIFunctionObject) ||
                    inSameFunctionObject)
                {
                    uiItem = Target.ParentUiItem;
                }
            }

            // Example: source at (100,50) and target at (300,120) give StartPoint (99,50).
            // EndPoint uses the already shifted start, giving (301-99, 120-50) = (202,70), and the
            // element is placed at left 99, top 50.
            StartPoint = new Point(StartPoint.X - 1, StartPoint.Y);
            EndPoint = new Point((EndPoint.X + 1) - StartPoint.X, EndPoint.Y - StartPoint.Y);
    
            Canvas.SetLeft(this, StartPoint.X);
            Canvas.SetTop(this, StartPoint.Y);
            PositionConnection(uiItem, inSameFunctionObject, goingInside);
        }

        /// <summary>
        /// Fills Point0 to Point5 in local coordinates, builds the geometry, picks the brush
        /// colours and starts the mode-specific effects. It does nothing when there is no stroke or
        /// no designer canvas.
        /// </summary>
        private void PositionConnection(UIItem uiItem = null, bool self = false, bool inside = false)
        {
            if (Stroke == null)
            {
                return;
            }

            DesignerCanvas designerCanvas = Utility.GetDesignerCanvas(this);
            if (designerCanvas == null)
            {
                return;
            }

            double x2 = EndPoint.X;
            double y2 = EndPoint.Y;

            List<Point> points = new List<Point>();

            // Self-loop: the route leaves the source 8 units to the right, drops below the item,
            // runs across, and comes back up 8 units before the target.
            if (uiItem != null && self)
            {
                Point0 = new Point(0, 0);
                points.Add(Point0);
                Point1 = new Point(8, 0);
                points.Add(Point1);
                // The drop depth depends on where the target lies. Below the source it is the item
                // height minus 20; with height 100, Point2 is (8,80).
                if (y2 > 0)
                {
                    Point2 = new Point(8, 0 + uiItem.ActualHeight - 20);
                    Point3 = new Point(x2 - 8, 0 + uiItem.ActualHeight - 20);
                }
                else if (0 > y2)
                {
                    // Target above the source: general-function items drop to their height minus
                    // 40, all other items to their height minus 20.
                    if (uiItem.Type != Infrastructure.ItemType.FUNCTION_OBJECT_IXRANO_DEFINED)
                    {
                        Point2 = new Point(8, 0 + uiItem.ActualHeight - 20);
                        Point3 = new Point(x2 - 8, 0 + uiItem.ActualHeight - 20);
                    }
                    else
                    {
                        Point2 = new Point(8, 0 + uiItem.ActualHeight - 40);
                        Point3 = new Point(x2 - 8, 0 + uiItem.ActualHeight - 40);
                    }
                }
                else
                {
                    // Target level with the source: function objects drop to 60% of their height,
                    // so a height of 100 gives y 60; other items drop to their height minus 20.
                    if (uiItem is UIFunctionObject)
                    {
                        Point2 = new Point(8, 0 + 0.6 * uiItem.ActualHeight);
                        Point3 = new Point(x2 - 8, 0 + 0.6 * uiItem.ActualHeight);
                    }
                    else
                    {
                        Point2 = new Point(8, 0 + uiItem.ActualHeight - 20);
                        Point3 = new Point(x2 - 8, 0 + uiItem.ActualHeight - 20);
                    }
                }

                points.Add(Point2);
                points.Add(Point3);
                Point4 = new Point(x2 - 8, y2);
                points.Add(Point4);
                Point5 = new Point(x2, y2);
                points.Add(Point5);
            }
            else
            {
                // Three-segment elbow that turns at half the horizontal offset. For EndPoint
                // (202,70) the points are (0,0), (101,0), (101,70) and (202,70). Point1 and Point4
                // are not set here and keep their last values.
                Point0 = new Point(0, 0);
                points.Add(Point0);
                Point2 = new Point(0 + x2 * 0.5, 0);
                points.Add(Point2);
                Point3 = new Point(0 + x2 * 0.5, y2);
                points.Add(Point3);
                Point5 = new Point(x2, y2);
                points.Add(Point5);
            }

            // With absolute mapping this runs the gradient from the local origin to the end of the
            // line.
            Stroke.EndPoint = Point5;
            FlowStroke.EndPoint = Point5;

            UpdatePathGeometry(points, uiItem, self, inside);

            // With both ends present the brushes are replaced. An analog, unipolar analog or
            // mixed-logical signal on either interface gives light goldenrod; anything else gives
            // light sky blue.
            if (Source != null && Target != null)
            {
                if (Source.InterfaceConnector.SignalType == SignalType.Analogue ||
                    Source.InterfaceConnector.SignalType == SignalType.Potentiometer ||
                    Source.InterfaceConnector.SignalType == SignalType.Instrument ||
                    Target.InterfaceConnector.SignalType == SignalType.Analogue ||
                    Target.InterfaceConnector.SignalType == SignalType.Potentiometer ||
                    Target.InterfaceConnector.SignalType == SignalType.Instrument)
                {
                    Stroke = new LinearGradientBrush(Colors.LightGoldenrodYellow, Colors.LightGoldenrodYellow, 0)
                    {
                        MappingMode = BrushMappingMode.Absolute,
                        SpreadMethod = GradientSpreadMethod.Repeat
                    };
                    FlowStroke = new LinearGradientBrush(Colors.White, Colors.LightGoldenrodYellow, 0)
                    {
                        MappingMode = BrushMappingMode.Absolute,
                        SpreadMethod = GradientSpreadMethod.Repeat
                    };

                    IsAnalogConnection = true;
                }
                else
                {
                    Stroke = new LinearGradientBrush(Colors.LightSkyBlue, Colors.LightSkyBlue, 0)
                    {
                        MappingMode = BrushMappingMode.Absolute,
                        SpreadMethod = GradientSpreadMethod.Repeat
                    };
                    FlowStroke = new LinearGradientBrush(Colors.White, Colors.LightSkyBlue, 0)
                    {
                        MappingMode = BrushMappingMode.Absolute,
                        SpreadMethod = GradientSpreadMethod.Repeat
                    };

                    IsAnalogConnection = false;
                }
            }

            // Only the source interface's signal kind is checked here, and the source must have a
            // parent item; in either mode an analog-type source gets the moving stroke.
            if ((SimulationMode && Source?.ParentUiItem != null && (Source.InterfaceConnector.SignalType == SignalType.Analogue 
                || Source.InterfaceConnector.SignalType == SignalType.Potentiometer 
                || Source.InterfaceConnector.SignalType == SignalType.Instrument))
                ||
                (FaultSearchMode && Source?.ParentUiItem != null && (Source.InterfaceConnector.SignalType == SignalType.Analogue
                || Source.InterfaceConnector.SignalType == SignalType.Potentiometer 
                || Source.InterfaceConnector.SignalType == SignalType.Instrument)))
            {
                UpdateFlowTransformPath(0, x2, 0, y2);
            }

            // The pulse margins depend only on the mode, not on the signal kind.
            if (FaultSearchMode)
            {
                SetPulseConnectionMargin(0, x2, 0, y2);
            }
        }

        /// <summary>
        /// Picks between the router's path and the fallback points and stores the rounded result in
        /// PathGeometry.
        /// </summary>
        private void UpdatePathGeometry(List<Point> points, UIItem uiItem, bool self, bool inside)
        {
            PathGeometry geometry;
            RoundedCornersPolygon shape;
            // Never null on the path from PositionConnection, which returns early when there is no
            // designer canvas.
            DesignerCanvas designerCanvas = Utility.GetDesignerCanvas(this);

            if (Source != null && Target != null)
            {
                // The router runs only for wires that are not self-loops and do not enter a
                // function object.
                if (uiItem == null || self == false)
                {
                    if (!inside)
                    {
                        _linePoints = ConnectionPathHelper.GetConnectionLine(Source.GetInfo(), Target.GetInfo(), false);

                        // The router's result is used only when it has more than four points;
                        // shorter results fall through to the fallback list.
                        if (_linePoints.Count > 4)
                        {
                            geometry = new PathGeometry();

                            shape = new RoundedCornersPolygon();
                            shape.ArcRoundness = 20;
                            foreach (Point p in _linePoints)
                            {
                                double x = p.X;
                                double y = p.Y;
                                // Coordinates are clamped to the canvas width or height only when
                                // that dimension is over 1130; negative coordinates are always
                                // clamped to 0.
                                if (p.X > designerCanvas.ActualWidth && designerCanvas.ActualWidth > 1130)
                                {
                                    x = designerCanvas.ActualWidth;
                                }

                                if (p.Y > designerCanvas.ActualHeight && designerCanvas.ActualHeight > 1130)
                                {
                                    y = designerCanvas.ActualHeight;
                                }

                                if (p.X < 0)
                                {
                                    x = 0;
                                }

                                if (p.Y < 0)
                                {
                                    y = 0;
                                }

                                Point point = new Point(x, y);
                                shape.Points.Add(point);
                            }

                            // The polygon with ArcRoundness 20 produces the rounded-corner
                            // geometry, which is read back from its Data as a PathGeometry.
                            geometry = (PathGeometry)shape.Data;
                            PathGeometry = geometry;

                            Canvas.SetLeft(this, geometry.Figures.Count);
                            Canvas.SetTop(this, geometry.Figures.Count);
                            return;
                        }
                    
                        geometry = new PathGeometry();
                        _linePoints = points;
            
                        if (_linePoints.Count > 0)
                        {
                            shape = new RoundedCornersPolygon();
                            shape.ArcRoundness = 20;
                            foreach (Point p in _linePoints)
                            {
                                shape.Points.Add(p);
                            }

                            geometry = (PathGeometry)shape.Data;
                            PathGeometry = geometry;
                        }

                        return;
                    }
                }
            }

            // Shared path for self-loops, for wires that enter a function object, and for wires
            // lacking an end. An empty point list leaves PathGeometry unchanged.
            geometry = new PathGeometry();
            _linePoints = points;

            if (_linePoints.Count > 0)
            {
                shape = new RoundedCornersPolygon();
                shape.ArcRoundness = 20;
                foreach (Point p in _linePoints)
                {
                    shape.Points.Add(p);
                }

                geometry = (PathGeometry)shape.Data;
                PathGeometry = geometry;
            }
        }

        /// <summary>
        /// Replaces the stroke with a repeating goldenrod-to-black gradient at 45 degrees and makes
        /// it crawl forever along the line's direction.
        /// </summary>
        private void UpdateFlowTransformPath(double x1, double x2, double y1, double y2)
        {
            if (Source != null && Target != null)
            {
                Stroke = new LinearGradientBrush(Colors.LightGoldenrodYellow, Colors.Black, 45)
                {
                    MappingMode = BrushMappingMode.RelativeToBoundingBox,
                    SpreadMethod = GradientSpreadMethod.Repeat
                };
                FlowStroke = new LinearGradientBrush(Colors.LightGoldenrodYellow, Colors.LightGoldenrodYellow, 0)
                {
                    MappingMode = BrushMappingMode.Absolute,
                    SpreadMethod = GradientSpreadMethod.Repeat
                };
            }

            TransformGroup transformGroup = new TransformGroup();
            // Callers pass the origin as (x1,y1), so the deltas are the line's horizontal and
            // vertical extent.
            double deltaX = Math.Abs(x2 - x1);
            double deltaY = Math.Abs(y2 - y1);

            // The scale squeezes one gradient repeat into about 10 units of length; a 200-wide
            // line gives a scale of 0.05. When the line is flat, a scale of 1 is used on y.
            double scaleX = 10 / deltaX;
            double scaleY = (deltaY > double.Epsilon) ? 10 / deltaY : 1;

            transformGroup.Children.Add(new ScaleTransform(scaleX, scaleY));

            var translation = new TranslateTransform(0, 0);

            DoubleAnimation animation;
            // The animation runs 0 to 1 when the target lies further along the axis, and 1 to 0
            // otherwise. The cycle length uses integer division, so 205.7 becomes 205/10 = 20
            // seconds.
            if (x1 < x2)
            {
                animation = new DoubleAnimation(0, 1, new Duration(new TimeSpan(0, 0, (int)deltaX / 10)));
            }
            else
            {
                animation = new DoubleAnimation(1, 0, new Duration(new TimeSpan(0, 0, (int)deltaX / 10)));
            }

            animation.RepeatBehavior = RepeatBehavior.Forever;
            // Because the animation is cumulative, each repeat continues from where the last one
            // ended, so the pattern keeps moving instead of jumping back.
            animation.IsCumulative = true;
            translation.BeginAnimation(TranslateTransform.XProperty, animation);

            if (y1 < y2)
            {
                animation = new DoubleAnimation(0, 1, new Duration(new TimeSpan(0, 0, (int)deltaY / 10)));
            }
            else
            {
                animation = new DoubleAnimation(1, 0, new Duration(new TimeSpan(0, 0, (int)deltaY / 10)));
            }

            animation.RepeatBehavior = RepeatBehavior.Forever;
            animation.IsCumulative = true;
            translation.BeginAnimation(TranslateTransform.YProperty, animation);

            // The translation is added after the scale, so it moves the already squeezed pattern.
            transformGroup.Children.Add(translation);

            Stroke.RelativeTransform = transformGroup;
        }

        /// <summary>
        /// Offsets the pulse by half a unit across the wire's main direction. For an extent of
        /// (202,70) the line is mostly horizontal, so the offset is vertical.
        /// </summary>
        private void SetPulseConnectionMargin(double x1, double x2, double y1, double y2)
        {
            if (Math.Abs(x2 - x1) > Math.Abs(y2 - y1))
            {
                PulseConnectionTopMargin = new Thickness(0.0, 0.5, 0.0, 0.0);
                PulseConnectionBottomMargin = new Thickness(0.0, -0.5, 0.0, 0.0);
            }
            else
            {
                PulseConnectionTopMargin = new Thickness(0.5, 0.0, 0.0, 0.0);
                PulseConnectionBottomMargin = new Thickness(-0.5, 0.0, 0.0, 0.0);
            }
        }

        #region Error handling

        /// <summary>
        /// Joins the two parent items' texts with " - "; it is empty unless both connectors are
        /// set.
        /// </summary>
        public string PresentationText
        {
            get
            {
                string presentationText = string.Empty;

                if (Source != null && Target != null)
                {
                    presentationText = Source.ParentUiItem.PresentationText + " - " +
                                       Target.ParentUiItem.PresentationText;
                }

                return presentationText;
            }
        }

        /// <summary>
        /// Returns a new list filled from the interface connection's errors, or an empty list when
        /// there is no link.
        /// </summary>
        public List<IBicLanguageError> GetErrors()
        {
            if (InterfaceConnection == null)
            {
                return new List<IBicLanguageError>();
            }

            return new List<IBicLanguageError>(InterfaceConnection.Errors);
        }

        /// <summary>
        /// Scrolls the wire into view before raising Notification, so handlers act on a visible
        /// element.
        /// </summary>
        public void TriggerNotificationOnAffectedItem()
        {
            BringIntoView();
            RoutedEventArgs notificationEvent = new RoutedEventArgs(NotificationEvent);
            RaiseEvent(notificationEvent);
        }

        /// <summary>
        /// ErrorText is always cleared first. HasErrors and the reroute are updated only when an
        /// interface connection exists; without one, HasErrors keeps its last value.
        /// </summary>
        public void RefreshValidationStatus()
        {
            ErrorText = string.Empty;

            if (InterfaceConnection != null)
            {
                HasErrors = InterfaceConnection.HasErrors;

                if (HasErrors)
                {
                    // Builds one line per error, using each error code's presentation name. Errors
                    // with no known code add no name.
                    foreach (var error in InterfaceConnection.Errors)
                    {
                        if (!ErrorText.Equals(string.Empty))
                        {
                            ErrorText += Environment.NewLine;
                        }

                        var code = Project.Instance.GetErrorCode(error);

                        if (code != null)
                        {
                            ErrorText += code.NamePresentation;
                        }
                    }
                }

                // Rerouting here also reapplies the stroke colours and mode effects after a
                // validation pass.
                RecalculatePosition();
            }
        } 
        #endregion

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
