/*
 * Records one move of an ItemGroupBorder between two points fixed at construction. Each direction
 * writes the point to the Canvas attached properties and to the border's Left and Top, then passes
 * the same point to SetPosition.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.Interface;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to move an ItemGroupBorder and we want to undo the action
    /// </summary>
    public class MoveItemGroupBorder : IUndoable
    {
        #region Private Members

        private readonly ItemGroupBorder _itemGroupBorder;

        private System.Windows.Point _destination;

        private System.Windows.Point _origin;

        #endregion

        #region Constructor

        public MoveItemGroupBorder(ItemGroupBorder itemGroupBorder, System.Windows.Point origin, System.Windows.Point destination)
        {
            _itemGroupBorder = itemGroupBorder;
            _origin = origin;
            _destination = destination;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            Canvas.SetLeft(_itemGroupBorder, _origin.X);
            Canvas.SetTop(_itemGroupBorder, _origin.Y);
            _itemGroupBorder.Left = _origin.X;
            _itemGroupBorder.Top = _origin.Y;
            // SetPosition receives the point last, after Left and Top already hold the final
            // coordinates.
            _itemGroupBorder.SetPosition(_origin);
        }

        public void Redo()
        {
            Canvas.SetLeft(_itemGroupBorder, _destination.X);
            Canvas.SetTop(_itemGroupBorder, _destination.Y);
            _itemGroupBorder.Left = _destination.X;
            _itemGroupBorder.Top = _destination.Y;
            // Mirror of Undo with the destination point; calling Redo twice has no further effect.
            _itemGroupBorder.SetPosition(_destination);
        }

        #endregion
    }
}
