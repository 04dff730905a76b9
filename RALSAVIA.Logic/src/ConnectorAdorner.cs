/*
 * Handles one wire drag started from a pin, from the first mouse move to the button release. The
 * adorner owns a preview wire on the canvas that follows the mouse, while a hit test marks the pin
 * under the cursor. On release it either reroutes the pin's existing link or makes a new one. The
 * schema accepts or rejects each link, and every accepted change is mirrored in the
 * ConnectionManager, the canvas, the undo history and the schema-changed notifications. Every path
 * ends by taking the preview wire off the canvas and the adorner out of the adorner layer.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic.UndoRedo;
using Ixrano.Units;
using Ixrano.Units.Interface;
using System;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Infrastructure;
using Obvavia.Graph;
using Obvavia;
using Ixrano.RALSAVIA.Logic.HelpClasses;

namespace Ixrano.RALSAVIA.Logic
{
    public class ConnectorAdorner : Adorner
    {
        private readonly ConnectionManager _connectionManager;
        private readonly DesignerCanvas _designerCanvas;
        private readonly Project _project;
        private readonly Connector _sourceConnector;
        private readonly Connection _connection;
        private Connection _originalConnection;

        /// <summary>
        /// The preview wire starts with no ends and sits at z-index 1, so it is drawn above the
        /// other canvas items while dragging.
        /// </summary>
        public ConnectorAdorner(DesignerCanvas designerCanvas, Connector sourceConnector)
            : base(designerCanvas)
        {
            _designerCanvas = designerCanvas;
            _project = Project.Instance;
            _sourceConnector = sourceConnector;
            _connectionManager = _designerCanvas.ConnectionManager;
            _connection = new Connection(null, null);
            _connection.SetZIndex(1);

            _designerCanvas.Children.Add(_connection);
        }

        private UIItem HitDesignerItem
        {
            get;
            set;
        }

        private Connector HitConnector
        {
            get;
            set;
        }

        /// <summary>
        /// Diff between this method and ConnectionThumb's OnDragDelta is():
        /// Adorner.OnMouseMove is continuously called when mouse left button is pushed down, until it is released, 
        ///     so no need of event handling outside of this class like OnDragDelta is in ConnectionThumb
        /// 
        /// Adorner.OnMouseMove is called with the latest cordinates continuously,
        ///     while OnDragDelta is called once in a while with incremental updates
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Dragging is cancelled during rubber-band selection, simulation or scenario mode, or
            // while the canvas is locked.
            if (_designerCanvas.IsSelecting ||
                _sourceConnector.ParentUiItem.SimulationMode ||
                _sourceConnector.ParentUiItem.ScenarioMode ||
                _sourceConnector.ParentUiItem.TimeMode ||
                _designerCanvas.IsLocked)
            {   
                RevertChanges();
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {   
                // If the grabbed pin already has a link, that link is hidden and the preview
                // redraws it with the grabbed end following the mouse and the far end fixed, so
                // the drag moves that end to another pin.
                _originalConnection = _connectionManager.GetConnection(_sourceConnector);      

                if (_originalConnection != null)
                {
                    if (_designerCanvas.Children.Contains(_originalConnection))
                    {
                        _originalConnection.Visibility = Visibility.Collapsed;
                    }

                    if (_sourceConnector.Id == _connectionManager.GetConnection(_sourceConnector).Source.Id)
                    {
                        _connection.StartPoint = e.GetPosition(_designerCanvas);
                        _connection.EndPoint =
                            _originalConnection.Target.Position;
                    }
                    else
                    {
                        _connection.StartPoint = _originalConnection.Source.Position;
                        _connection.EndPoint =
                            e.GetPosition(_designerCanvas);
                    }
                }
                else
                {
                    // A new wire always runs from the output side to the input side: from the
                    // mouse to an input pin, or from an output pin to the mouse.
                    if (_sourceConnector.Direction == IoDirection.In)
                    {
                        _connection.StartPoint = e.GetPosition(_designerCanvas);
                        _connection.EndPoint = _sourceConnector.Position;
                    }
                    else
                    {
                        _connection.StartPoint = _sourceConnector.Position;
                        _connection.EndPoint = e.GetPosition(_designerCanvas);
                    }
                }

                _connection.RecalculatePosition();
                InvalidateVisual();

                // The preview is hidden during the hit test so the test finds what lies under the
                // wire rather than the wire itself.
                _connection.Visibility = Visibility.Collapsed;
                HitTesting(e.GetPosition(this)); 
                _connection.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Takes the drop target from the last hit test. An occupied target on the same block
        /// cancels. On another operator block the drop goes to a free pin of the same direction,
        /// and with no free pin it cancels. When rerouting, the kept far end of the old link is
        /// paired with the drop target and the old link is removed first. Example: with A.out to
        /// B.in, dragging B.in onto C.in pairs A.out with C.in.
        /// </summary>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            Mouse.Capture(null);

            if (HitConnector != null)
                HitConnector.ParentUiItem.SetConnectorStyle(null);
            
            if (HitConnector != null)
            {
                Connector connector1 = _sourceConnector;
                Connector connector2 = HitConnector;

                if (HitConnector.IsConnected)
                {
                    if (HitConnector.ParentUiItem.Equals(connector1.ParentUiItem))
                    {
                        RevertChanges();
                        return;
                    }                 
                                
                    Connector subConnector = null;
                    if (HitConnector.ParentUiItem is UIOperator)
                    {
                        subConnector = (HitConnector.ParentUiItem as UIOperator).GetUnusedConnector(HitConnector.Direction);
                    }
                    if(subConnector == null)
                    {
                        RevertChanges();
                        return;
                    }
                    connector2 = HitConnector = subConnector;
                }

                if (_originalConnection != null)
                {
                    if (connector1.Id == _originalConnection.Source.Id)
                    {
                        connector2 = _originalConnection.Target;
                        connector1 = HitConnector;
                    }
                    else
                    {
                        connector2 = _originalConnection.Source;
                        connector1 = HitConnector;
                    }
                    if (_designerCanvas.Schema.Disconnect(_originalConnection.InterfaceConnection))
                    {
                        _designerCanvas.Children.Remove(_originalConnection);
                        _connectionManager.DeleteConnection(_originalConnection);
                        _designerCanvas.UndoRedoHandler.AddUndoableItem(new RemoveConnection(_originalConnection, _designerCanvas));
                        _designerCanvas.SchemaChanged(Operation.Disconnect, _originalConnection.Source.ParentUiItem);
                        _designerCanvas.SchemaChanged(Operation.Disconnect, _originalConnection.Target.ParentUiItem);
                    }
                }

                // Puts the output side first as the schema expects. Dragging from B.in onto A.out
                // gives connector1 = B.in, which is swapped to Connect(A.out, B.in).
                if (connector1.Direction == IoDirection.In)
                {                 
                    Connector helper = connector1;
                    connector1 = connector2;
                    connector2 = helper;
                }

                IConnection connection =_designerCanvas.Schema.Connect(connector1.InterfaceConnector, connector2.InterfaceConnector);        

                if (connection != null)
                {
                    // A constant wired to a pin with a known unit loses its image, and takes that
                    // pin's display unit when the two measure different physical quantities.
                    var constant = connector1.ParentUiItem as UIConstant;
                    if (constant != null && UnitManager.IsPredefined(connector2.Unit))
                    {
                        constant.ShowConstantImage = false;
                        if (connector1.Unit.PhysicalQuantity != connector2.Unit.PhysicalQuantity)
                        {
                            constant.InternalState.Unit = connector2.PresentationUnit;
                        }
                    }
                }

                _project.LanguageManager.VerifyBic();
             
                // A null result means the schema refused the link. An operator pin added for this
                // drop is removed again, and the user gets an error message.
                if (connection == null)
                {
                    var @operator = HitConnector.ParentUiItem as UIOperator;
                    if (@operator != null)
                    {
                        @operator.RemoveConnector(HitConnector);
                    }

                    HitConnector.ParentUiItem.TriggerNotificationEvent(TypeOfNotification.ActionError, Utility.GetText("OperationNotAllowedText"));

                    if (_originalConnection != null)
                    {
                        _originalConnection.Visibility = Visibility.Visible;
                        if (!_designerCanvas.Children.Contains(_originalConnection))
                        {
                            IConnection restored = _designerCanvas.Schema.Connect(_originalConnection.Source.InterfaceConnector, _originalConnection.Target.InterfaceConnector);
                            if (restored != null)
                            {
                                var restoredConnection = new Connection(_originalConnection.Source, _originalConnection.Target) {HasErrors = restored.HasErrors};
                                _connectionManager.Connections.Add(restoredConnection);
                                _designerCanvas.UndoRedoHandler.AddUndoableItem(new AddConnection(restoredConnection, _designerCanvas));
                                _designerCanvas.Children.Add(restoredConnection);
                                _designerCanvas.SchemaChanged(Operation.Connect, restoredConnection.Source.ParentUiItem);
                                _designerCanvas.SchemaChanged(Operation.Connect, restoredConnection.Target.ParentUiItem);
                                restoredConnection.RecalculatePosition();
                            }
                        }
                    }
                }
                else
                {
                    // An accepted link is still added when it has errors. An error code of 39 on
                    // the first error is reported on the source block; any other code is reported
                    // on the drop target's block.
                    var connection1 = new Connection(connector1, connector2) {HasErrors = connection.HasErrors};
                    if (connection.HasErrors)
                    {
                        if (connection.Errors[0].ErrorCode == 39u)
                        {
                            connector1.ParentUiItem.TriggerNotificationEvent(TypeOfNotification.ActionError, Utility.GetText("GETObjectHasErrorText"));
                        }
                        else
                        {
                            HitConnector.ParentUiItem.TriggerNotificationEvent(TypeOfNotification.ActionError, Utility.GetText("OperationHasErrorsText"));
                        }
                    }

                    _connectionManager.Connections.Add(connection1);
                    _designerCanvas.UndoRedoHandler.AddUndoableItem(new AddConnection(connection1, _designerCanvas));
                    _designerCanvas.Children.Add(connection1);
                    _designerCanvas.SchemaChanged(Operation.Connect, connector1.ParentUiItem);
                    _designerCanvas.SchemaChanged(Operation.Connect, connector2.ParentUiItem);

                    // After a link that does not end on an output block, every output block on the
                    // canvas refreshes its signal type.
                    if (!(connector2.ParentUiItem is UIOutput))
                    {
                        var outputs = _designerCanvas.GetAllUIItems().OfType<UIOutput>();
                        foreach (UIOutput output in outputs)
                        {
                            output.RefreshSignalType();
                        }
                    }
                    connection1.RecalculatePosition();
                }
            }
            else if (_originalConnection != null)
            {
                _originalConnection.Visibility = Visibility.Visible;
            }

            if (_designerCanvas.Children.Contains(_connection))
            {
                _designerCanvas.Children.Remove(_connection);
            }

            RemoveAdornerLayer(_designerCanvas);
            e.Handled = true;
        }

        /// <summary>
        /// Cancels the drop: takes the preview off the canvas, shows the pin's existing link again,
        /// and removes the adorner.
        /// </summary>
        private void RevertChanges()
        {
            if (_designerCanvas.Children.Contains(_connection))
            {
                _designerCanvas.Children.Remove(_connection);
            }

            if (_originalConnection != null)
            {
                _originalConnection.Visibility = Visibility.Visible;
            }

            RemoveAdornerLayer(_designerCanvas);
        }

        private void RemoveAdornerLayer(Visual visual)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(visual);
            if (adornerLayer != null)
            {
                adornerLayer.Remove(this);
            }
        }

        /// <summary>
        /// Walks from the element under the point up the visual tree to the canvas. A pin found on
        /// the way becomes the target. A block found above it then replaces that target with its
        /// own GetConnector result for the point. A new wire looks for the opposite direction; a
        /// rerouted one looks for the same direction as the grabbed pin. If nothing is hit, the
        /// previous highlight is cleared.
        /// </summary>
        private void HitTesting(Point hitPoint)
        {
            var depObj = _designerCanvas.InputHitTest(hitPoint) as DependencyObject;
            var previousConnector = HitConnector;

            bool connectorHit = false;

            while (depObj != null)
            {
                if (depObj is DesignerCanvas)
                {
                    break;
                }
                else if (depObj is Connector)
                {
                    HitConnector = depObj as Connector;
                    HitConnector.ParentUiItem.SetConnectorStyle(HitConnector);
                    connectorHit = true;
                }
                else if (depObj is UIItem)
                {
                    HitDesignerItem = depObj as UIItem;

                    var matchingIoDirection = _sourceConnector.Direction;

                    if (_originalConnection == null)
                    {
                        switch (_sourceConnector.Direction)
                        {
                            case IoDirection.In:
                                matchingIoDirection = IoDirection.Out;
                                break;
                            case IoDirection.Out:
                                matchingIoDirection = IoDirection.In;
                                break;
                        }
                    }

                    HitConnector = HitDesignerItem.GetConnector(hitPoint, matchingIoDirection);

                    HitDesignerItem.SetConnectorStyle(HitConnector);
                    connectorHit = true;
                }
                depObj = VisualTreeHelper.GetParent(depObj);
            }

            if (connectorHit && previousConnector != null &&
                (HitConnector == null || !previousConnector.ParentUiItem.Equals(HitConnector.ParentUiItem)))
            {
                previousConnector.ParentUiItem.SetConnectorStyle(null);
            }

            if (!connectorHit && HitConnector != null)
            {
                HitConnector.ParentUiItem.SetConnectorStyle(null);
                HitConnector = null;
            }
        }
    }
}
