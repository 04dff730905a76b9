/*
 * Small helpers shared by the editor: finding the canvas an element sits on, reading a text of the
 * application's resource dictionaries, making an image from a pack URI and forcing a redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Ixrano.RALSAVIA.Logic.HelpClasses
{
    public static class Utility
    {
        /// <summary>Walks up the logical, then the visual tree to the nearest DesignerCanvas (null if none).</summary>
        public static DesignerCanvas GetDesignerCanvas(DependencyObject element)
        {
            while (element != null && !(element is DesignerCanvas))
            {
                element = LogicalTreeHelper.GetParent(element) ?? (element is Visual ? VisualTreeHelper.GetParent(element) : null);
            }

            return element as DesignerCanvas;
        }

        /// <summary>The text under the resource key, or the key itself when no dictionary holds it.</summary>
        public static string GetText(string key)
        {
            return System.Windows.Application.Current?.TryFindResource(key) as string ?? key;
        }

        public static Image CreateImage(string packUri)
        {
            return new Image { Source = new BitmapImage(new Uri(packUri, UriKind.Absolute)) };
        }

        /// <summary>Lets the dispatcher run the pending render work of the element.</summary>
        public static void Refresh(UIElement element)
        {
            element?.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => { }));
        }
    }
}
