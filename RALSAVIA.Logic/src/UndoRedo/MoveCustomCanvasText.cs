/*
 * Records one move of a CustomCanvasText between two points fixed at construction. Undo and Redo
 * write an absolute position to the WPF Canvas attached properties and to the text's own Left and
 * Top, then refresh its connector position. Because the position is absolute, repeating either
 * call leaves the same result.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.Interface;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to move a CustomCanvasText and we want to undo the action
    /// </summary>
    public class MoveCustomCanvasText : IUndoable
    {
        #region Private Members

        private readonly CustomCanvasText _text;

        private System.Windows.Point _destination;

        private System.Windows.Point _origin;

        #endregion

        #region Constructor

        public MoveCustomCanvasText(CustomCanvasText text, System.Windows.Point origin, System.Windows.Point destination)
        {
            _text = text;
            _origin = origin;
            _destination = destination;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            Canvas.SetLeft(_text, _origin.X);
            Canvas.SetTop(_text, _origin.Y);
            _text.Left = _origin.X;
            _text.Top = _origin.Y;
            // Called after the new coordinates are stored, so the connector follows the text's
            // final position.
            _text.UpdateConnectorPosition();
        }

        public void Redo()
        {
            Canvas.SetLeft(_text, _destination.X);
            Canvas.SetTop(_text, _destination.Y);
            _text.Left = _destination.X;
            _text.Top = _destination.Y;
            _text.UpdateConnectorPosition();
        }

        #endregion
    }
}
