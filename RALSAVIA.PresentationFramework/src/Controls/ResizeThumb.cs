/*
 * Resizes a canvas element when the user drags a thumb whose alignment tells which edge it sits
 * on. The element comes from the thumb's DataContext. Top and left drags also move the element's
 * Canvas position so the opposite edge stays in place. Each change is clamped so the size never
 * drops below MinHeight or MinWidth, and Center or Stretch alignment leaves that axis unchanged.
 */
namespace Ixrano.RALSAVIA.PresentationFramework.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// ResizeThumb Class
    /// </summary>
    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumbDragDelta);
        }

        private void ResizeThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Height, Width, Canvas.Top and Canvas.Left need to hold actual numbers, because a NaN
            // stays NaN after this arithmetic.
            FrameworkElement designer = this.DataContext as FrameworkElement;

            if (designer == null)
            {
                e.Handled = true;
                return;
            }

            double deltaVertical, deltaHorizontal;

            switch (this.VerticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    // For example, with ActualHeight 100 and MinHeight 80, a drag up by 30 gives
                    // min(30, 20) = 20, so Height shrinks by 20 to 80. A drag down by 10 gives
                    // -10, and Height grows by 10.
                    deltaVertical = Math.Min(-e.VerticalChange, designer.ActualHeight - designer.MinHeight);
                    designer.Height = designer.Height - deltaVertical;
                    break;

                case VerticalAlignment.Top:
                    deltaVertical = Math.Min(e.VerticalChange, designer.ActualHeight - designer.MinHeight);
                    Canvas.SetTop(designer, Canvas.GetTop(designer) + deltaVertical);
                    designer.Height = designer.Height - deltaVertical;
                    break;
            }

            switch (this.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    deltaHorizontal = Math.Min(e.HorizontalChange, designer.ActualWidth - designer.MinWidth);
                    Canvas.SetLeft(designer, Canvas.GetLeft(designer) + deltaHorizontal);
                    designer.Width = designer.Width - deltaHorizontal;
                    break;

                case HorizontalAlignment.Right:
                    deltaHorizontal = Math.Min(-e.HorizontalChange, designer.ActualWidth - designer.MinWidth);
                    designer.Width = designer.Width - deltaHorizontal;
                    break;
            }

            e.Handled = true;
        }
    }
}
