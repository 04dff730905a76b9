/*
 * Records one move of a UIItem as a pair of absolute points captured at construction. Undo applies
 * the origin and Redo the destination. Each writes both the Canvas attached Left/Top used for
 * layout and the item's own Left and Top, so the two stay in step.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.Interface;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to move an UIItem and we want to undo the action
    /// </summary>
    public class MoveItem : IUndoable
    {
        #region Private Members

        private readonly UIItem _element;

        private System.Windows.Point _destination;

        private System.Windows.Point _origin;

        #endregion

        #region Constructor

        public MoveItem(UIItem element, System.Windows.Point origin, System.Windows.Point destination)
        {
            _element = element;
            _origin = origin;
            _destination = destination;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            Canvas.SetLeft(_element, _origin.X);
            Canvas.SetTop(_element, _origin.Y);
            _element.Left = _origin.X;
            _element.Top = _origin.Y;
        }

        /// <summary>
        /// Only the item's own position is set; unlike the text and group-border moves, no
        /// connector or position update follows.
        /// </summary>
        public void Redo()
        {
            Canvas.SetLeft(_element, _destination.X);
            Canvas.SetTop(_element, _destination.Y);
            _element.Left = _destination.X;
            _element.Top = _destination.Y;
        }

        #endregion
    }
}
