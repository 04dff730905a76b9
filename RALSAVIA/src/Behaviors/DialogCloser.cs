/*
 * Lets a view model close a dialog by binding the attached DialogResult property. When the value
 * changes on a Window, it is copied to Window.DialogResult, which closes a window shown with
 * ShowDialog.
 */
using System.Windows;

namespace Ixrano.RALSAVIA.Application.Behaviors
{
    public static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(
                "DialogResult",
                typeof(bool?),
                typeof(DialogCloser),
                new PropertyMetadata(DialogResultChanged));

        private static void DialogResultChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window)
            {
                // WPF throws if DialogResult is set on a window that was not shown with
                // ShowDialog; targets that are not windows are ignored.
                window.DialogResult = e.NewValue as bool?;
            }
        }
        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
