/*
 * Records the removal of one connection between two connectors. Redo disconnects it in the canvas
 * Schema and, only on success, removes the UI Connection from the connection manager and the
 * canvas and clears both connectors' connected flags. Undo reconnects the two interface connectors
 * in the Schema. If a connection comes back, it restores the same UI Connection object and sets
 * the flags again. Both directions send a schema-change notification for the parent item on each
 * end.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to remove a connection and then undo the action
    /// </summary>
    public class RemoveConnection : IUndoable
    {
        #region Private Members

        private readonly Connection _connection;

        private readonly DesignerCanvas _designerCanvas;

        #endregion

        #region Constructor

        public RemoveConnection(Connection connection, DesignerCanvas designerCanvas)
        {
            _connection = connection;
            _designerCanvas = designerCanvas;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // We need to add the connection again and then add it back to the designer canvas and make the connectors show as connected
            Obvavia.Graph.IConnection newConnection = _designerCanvas.Schema.Connect(_connection.Source.InterfaceConnector, _connection.Target.InterfaceConnector);

            if (newConnection != null)
            {
                // The existing UI Connection object is reused, and it is added only when
                // Schema.Connect returns a non-null connection, so a refused reconnect leaves the
                // canvas unchanged.
                _designerCanvas.ConnectionManager.AddConnection(_connection);
                _designerCanvas.Children.Add(_connection);
                _connection.Source.IsConnected = true;
                _connection.Target.IsConnected = true;
                _designerCanvas.SchemaChanged(Interface.Operation.Connect, _connection.Source.ParentUiItem);
                _designerCanvas.SchemaChanged(Interface.Operation.Connect, _connection.Target.ParentUiItem);
            }
        }

        public void Redo()
        {
            // We are asked to remove the connection
            if (_designerCanvas.Schema.Disconnect(_connection.InterfaceConnection))
            {
                // Remove it from the designer canvas
                _designerCanvas.ConnectionManager.Connections.Remove(_connection);
                if (_designerCanvas.Children.Contains(_connection))
                {
                    _designerCanvas.Children.Remove(_connection);
                }
                _connection.Source.IsConnected = false;
                _connection.Target.IsConnected = false;
                // Both ends are reported, so each parent item receives its own SchemaChanged call.
                _designerCanvas.SchemaChanged(Interface.Operation.Disconnect, _connection.Source.ParentUiItem);
                _designerCanvas.SchemaChanged(Interface.Operation.Disconnect, _connection.Target.ParentUiItem);
            }
        }

        #endregion
    }
}
