/*
 * Undoable record of a free text placed on the canvas; both steps check the canvas first, so
 * repeating either one changes nothing.
 */
using Ixrano.RALSAVIA.Logic.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixrano.RALSAVIA.Logic.UndoRedo
{
    /// <summary>
    /// Keeps track of the adding a text and supports
    /// undo/redo of the command.
    /// </summary>
    internal class AddCustomCanvasText : IUndoable
    {
        private readonly CustomCanvasText _customText;
        private readonly DesignerCanvas _designerCanvas;

        public AddCustomCanvasText(CustomCanvasText customText, DesignerCanvas designerCanvas)
        {
            _customText = customText;
            _designerCanvas = designerCanvas;
        }


        /// <summary>
        /// Undo a added text.
        /// </summary>
        public void Undo()
        {
            // Undo removes the text and drops it from the selection; it does nothing when the text
            // is already gone.
            if (_designerCanvas.Children.Contains((_customText)))
            {
                _designerCanvas.Children.Remove(_customText);
                if (_designerCanvas.SelectedTexts.Contains(_customText))
                {
                    _designerCanvas.SelectedTexts.Remove(_customText);
                }
            }
        }

        /// <summary>
        /// Redo an added text.
        /// </summary>
        public void Redo()
        {
            // Redo adds the text only if it is absent, and it does not select it again.
            if (!_designerCanvas.Children.Contains(_customText))
            {
                _designerCanvas.Children.Add(_customText);
            }
        }
    }
}
