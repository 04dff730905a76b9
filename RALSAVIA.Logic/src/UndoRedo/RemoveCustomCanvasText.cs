/*
 * Records the removal of a free text from the canvas. It touches only the canvas Children and
 * SelectedTexts and never the Schema. Redo removes the text from both, and Undo adds it back to
 * Children if it is missing, leaving it unselected.
 */
using Ixrano.RALSAVIA.Logic.Interface;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// This class is used when we want to remove a customCanvasText and to undo the action
    /// </summary>
    internal class RemoveCustomCanvasText : IUndoable
    {
        #region Private Members

        private readonly DesignerCanvas _designerCanvas;
        private readonly Project _project;
        private readonly CustomCanvasText _customText;

        #endregion

        #region Constructor

        public RemoveCustomCanvasText(CustomCanvasText customText, DesignerCanvas designerCanvas, Project project)
        {
            _customText = customText;
            _designerCanvas = designerCanvas;
            _project = project;
        }

        #endregion

        #region Methods

        public void Undo()
        {
            // The Contains check stops a repeated Undo from adding the same element twice.
            if (!_designerCanvas.Children.Contains(_customText))
            {
                _designerCanvas.Children.Add(_customText);
                
            }
        }

        public void Redo()
        {
            if (_designerCanvas.Children.Contains(_customText))
            {
                _designerCanvas.Children.Remove(_customText);
            }

            // The selection is cleared whether or not the text was still on the canvas.
            if (_designerCanvas.SelectedTexts.Contains(_customText))
            {
                _designerCanvas.SelectedTexts.Remove(_customText);
            }
        }

        #endregion
    }
}
