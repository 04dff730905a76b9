/*
 * Records and restores the layout of a designer canvas. TakeSnapshot stores each item's position,
 * plus the expanded state for function objects, together with the canvas's measured size.
 * RestoreToSnapshot writes these back, either to the same item objects or, matched by unique id,
 * to the items of another canvas.
 */
using System.Collections.Generic;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic.Snapshot
{
    public class CanvasSnapshot
    {
        private readonly DesignerCanvas _designerCanvas;
        private readonly List<SnapshotItem> _snapshotItems;

        internal CanvasSnapshot(DesignerCanvas designerCanvas)
        {
            _designerCanvas = designerCanvas;
            _snapshotItems = new List<SnapshotItem>();
        }

        private double Width { get; set; }

        private double Height { get; set; }

        public void TakeSnapshot()
        {
            // Each snapshot replaces the previous one; restoring before any snapshot moves no
            // items and sets the canvas size to 0.
            _snapshotItems.Clear();
            var uiItems = _designerCanvas.GetAllUIItems();
            foreach (var uiItem in uiItems)
            {
                var functionObjectItem = uiItem as UIFunctionObject;
                if (functionObjectItem != null)
                    _snapshotItems.Add(new FunctionObjectSnapshotItem(functionObjectItem));
                else
                    _snapshotItems.Add(new SnapshotItem(uiItem));
            }

            // ActualWidth and ActualHeight are recorded, then restored into Width and Height,
            // which fixes the canvas at that measured size.
            Width = _designerCanvas.ActualWidth;
            Height = _designerCanvas.ActualHeight;
        }

        public void RestoreToSnapshot()
        {
            foreach (var snapshotItem in _snapshotItems)
            {
                snapshotItem.RestoreToSnapshot();
            }

            _designerCanvas.Width = Width;
            _designerCanvas.Height = Height;
        }

        public void RestoreToSnapshot(DesignerCanvas canvas)
        {
            foreach (var snapshotItem in _snapshotItems)
            {
                // Items are matched by unique id in the given canvas, and items missing there are
                // skipped.
                snapshotItem.RestoreToSnapshot(canvas);
            }

            canvas.Width = Width;
            canvas.Height = Height;
        }
    }
}
