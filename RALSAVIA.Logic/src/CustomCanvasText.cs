/*
 * A free text the user writes on a canvas. It may be tied to a block: it then keeps its offset to
 * that block, and UpdateConnectorPosition records the block's place after a move.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Logic
{
    public class CustomCanvasText : TextBox
    {
        public CustomCanvasText(string text, double left, double top, UIItem attachedItem = null)
        {
            Text = text;
            AttachedItem = attachedItem;
            Left = left;
            Top = top;
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
            UpdateConnectorPosition();
        }

        public double Left { get; set; }

        public double Top { get; set; }

        /// <summary>The block the text belongs to (null for a free text).</summary>
        public UIItem AttachedItem { get; set; }

        /// <summary>Where the attached block stood when the text was last placed.</summary>
        public double ItemLeft { get; private set; }

        public double ItemTop { get; private set; }

        /// <summary>A text being edited is the selected text of its canvas (for delete, cut and copy).</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (Parent is DesignerCanvas canvas && !canvas.SelectedTexts.Contains(this))
            {
                canvas.SelectedTexts.Clear();
                canvas.SelectedTexts.Add(this);
            }
        }

        /// <summary>An edit of a text on a canvas is an unsaved change of the project.</summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (Parent is DesignerCanvas)
            {
                Project.Instance.HasUnsavedChanges = true;
            }
        }

        public void UpdateConnectorPosition()
        {
            if (AttachedItem != null)
            {
                ItemLeft = AttachedItem.Left;
                ItemTop = AttachedItem.Top;
            }
        }
    }
}
