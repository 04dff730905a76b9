/*
 * Undoable record of a wire added to the canvas: Undo takes it out of the schema and off the
 * canvas, Redo puts it back, and both notify the two blocks it joins.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// Keeps track of the adding a new connection and supports
    /// undo/redo of the command.
    /// </summary>
    public class AddConnection : IUndoable
    {
        private readonly Connection _connection;
        private readonly DesignerCanvas _designerCanvas;

        public AddConnection(Connection connection,
                                          DesignerCanvas designerCanvas)
        {
            _connection = connection;
            _designerCanvas = designerCanvas;
        }


        /// <summary>
        /// Undo an add of a connection.
        /// </summary>
        public void Undo()
        {
            // The schema decides: if it refuses to disconnect, nothing on the canvas changes.
            if (_designerCanvas.Schema.Disconnect(_connection.InterfaceConnection))
            {
                _designerCanvas.ConnectionManager.Connections.Remove(_connection);
                _connection.Source.IsConnected = false;
                _connection.Target.IsConnected = false;
                if (_designerCanvas.Children.Contains(_connection))
                {
                    _designerCanvas.Children.Remove(_connection);
                }

                // Both end blocks are notified with Disconnect, the source first.
                _designerCanvas.SchemaChanged(Operation.Disconnect, _connection.Source.ParentUiItem);
                _designerCanvas.SchemaChanged(Operation.Disconnect, _connection.Target.ParentUiItem);
            }
        }

        /// <summary>
        /// Redo an add of a connection.
        /// </summary>
        public void Redo()
        {
            // A null result means the schema refused the link, and the canvas is then left as it
            // is. Otherwise the same Connection object is added back as the visual, and its end
            // flags are set again.
            if (_designerCanvas.Schema.Connect(_connection.Source.InterfaceConnector, _connection.Target.InterfaceConnector) != null)
            {
                _designerCanvas.ConnectionManager.AddConnection(_connection);
                _designerCanvas.Children.Add(_connection);
                _connection.Source.IsConnected = true;
                _connection.Target.IsConnected = true;

                _designerCanvas.SchemaChanged(Operation.Connect, _connection.Source.ParentUiItem);
                _designerCanvas.SchemaChanged(Operation.Connect, _connection.Target.ParentUiItem);
            }
        }
    }
}
