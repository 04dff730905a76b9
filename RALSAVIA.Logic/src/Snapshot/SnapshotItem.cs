/*
 * Holds one item's Left and Top at snapshot time and writes them back both to the item's own
 * properties and to its Canvas attached properties, which position it on the canvas.
 */
using System.Windows.Controls;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.Snapshot
{
    internal class SnapshotItem
    {
        private readonly UIItem _uiItem;

        public SnapshotItem(UIItem uiItem)
        {
            _uiItem = uiItem;
            Left = uiItem.Left;
            Top = uiItem.Top;
        }

        public double Left { get; }

        public double Top { get; }

        public virtual void RestoreToSnapshot()
        {
            _uiItem.Left = Left;
            _uiItem.Top = Top;

            Canvas.SetLeft(_uiItem, Left);
            Canvas.SetTop(_uiItem, Top);
        }

        public virtual void RestoreToSnapshot(DesignerCanvas canvas)
        {
            // The counterpart is found by the snapshotted item's language-item unique id, so that
            // item must still have a language item; a counterpart that is missing is skipped.
            var uiItem = canvas.GetItem<UIItem>(_uiItem.LanguageItem.UniqueId);
            if (uiItem != null)
            {
                uiItem.Left = Left;
                uiItem.Top = Top;

                Canvas.SetLeft(uiItem, Left);
                Canvas.SetTop(uiItem, Top);
            }
        }
    }
}
