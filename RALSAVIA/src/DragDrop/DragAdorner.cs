/*
 * Shows a half-transparent copy of dragged content in an adorner layer and moves it by offsets
 * relative to the adorned element. Each constructor wraps the content in a ContentPresenter, makes
 * that presenter the adorner's only visual child, and adds the adorner to the given layer right
 * away. UpdatePosition stores new offsets and asks the layer to re-render. GetDesiredTransform
 * then applies those offsets, and Destroy takes the adorner back out of the layer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixrano.RALSAVIA.Application.DragDrop
{
    public class DragAdorner : Adorner
    {
        /// <summary>
        /// Holds the presenter as the only visual child; GetVisualChild and VisualChildrenCount
        /// both read from this collection.
        /// </summary>
        private readonly VisualCollection _visuals;
        private readonly AdornerLayer _adornerLayer;
        /// <summary>
        /// Offsets in device-independent units, relative to where the base transform places the
        /// adorned element; both start at zero.
        /// </summary>
        private double _leftOffset;
        private double _topOffset;
        private readonly ContentPresenter _contentPresenter;

        /// <summary>
        /// The data is rendered through the supplied template, so the dragged copy looks like the
        /// template's output at half opacity.
        /// </summary>
        public DragAdorner (UIElement adornedElement, object dragDropData
                      , DataTemplate templateForTheData
                      , AdornerLayer adornerLayer)
            : base (adornedElement)
        {
            _adornerLayer = adornerLayer;

            _contentPresenter = new ContentPresenter
            {
                Opacity = .5,
                ContentTemplate = templateForTheData,
                Content = dragDropData
            };
            _visuals = new VisualCollection (this)
            {
                _contentPresenter
            };

            // Adding to the layer here makes the adorner visible as soon as it is constructed; it
            // stays until Destroy removes it.
            _adornerLayer.Add (this);

            Initialize();
        }

        /// <summary>
        /// Takes a ready-made UI element as content, so no template is set.
        /// </summary>
        public DragAdorner(UIElement adornedElement, UIElement uiElement
                      , AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;

            _contentPresenter = new ContentPresenter
            {
                Opacity = .5,
                Content = uiElement
            };
            _visuals = new VisualCollection(this)
            {
                _contentPresenter
            };

            _adornerLayer.Add(this);

            Initialize();
        }

        private void Initialize()
        {
            Loaded += DragAdornerLoaded;
        }

        private void DragAdornerLoaded (object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The adorner asks for exactly the size its content wants.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(constraint);
            return _contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override int VisualChildrenCount => _visuals.Count;

        public void UpdatePosition(double left, double top)
        {
            _leftOffset = left;
            _topOffset = top;

            // The offsets are stored even when the layer is not updated; they take effect on the
            // next render the layer performs.
            if (_adornerLayer != null && _contentPresenter.Content != null)
            {
                _adornerLayer.Update(AdornedElement);
            }
        }

        /// <summary>
        /// The base transform comes first and the translation second. For example, offsets (30, 12)
        /// draw the copy 30 units right of and 12 units below the adorned element's own position.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();

            var transformToBase = base.GetDesiredTransform(transform);

            if (transformToBase != null)
            {
                result.Children.Add(transformToBase);
            }

            result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));

            return result;
        }

        /// <summary>
        /// Removing from the layer is the only cleanup; the adorner cannot be shown again unless it
        /// is added to a layer once more.
        /// </summary>
        public void Destroy()
        {
            _adornerLayer.Remove(this);
        }
    }
}
