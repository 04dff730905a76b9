/*
 * Defines WPF attached properties that connect XAML elements to ICommand instances, plus one that
 * feeds HTML text into a FlowDocumentScrollViewer. Each property is registered with a change
 * callback. When a non-null command is assigned, the callback casts the target to the element type
 * it supports and hooks an event, quietly ignoring other element types. Depending on the property,
 * the hooked handlers run the command with null, with the element's DataContext, or with a
 * hyperlink's URI string. No handler exists until XAML actually sets the attached property on an
 * element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixrano.Taldanex.MVVMFramework.Converters.System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.Behaviors
{
	/// <summary>
	/// Has no instance members; XAML reaches each property only through its static Get and Set
	/// pair.
	/// </summary>
	public class Extensions
    {
        /// <summary>
        /// Attached ICommand run on a ListBoxItem double-click, passing no parameter; it hooks the
        /// item's own MouseDoubleClick event.
        /// </summary>
        public static readonly DependencyProperty ListBoxItemDoubleClickToCommandProperty = DependencyProperty.RegisterAttached("ListBoxItemDoubleClickToCommand", typeof(ICommand), typeof(Extensions),new PropertyMetadata(ListBoxItemDoubleClickToCommandPropertyChanged)) ;

        public static ICommand GetListBoxItemDoubleClickToCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ListBoxItemDoubleClickToCommandProperty);
        }

        public static void SetListBoxItemDoubleClickToCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ListBoxItemDoubleClickToCommandProperty, value);
        }

        private static void ListBoxItemDoubleClickToCommandPropertyChanged(
            DependencyObject dependencyObject, 
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs
        )
        {
            // Only a non-null ICommand attaches a handler; setting null or another type returns
            // without changing any existing subscription.
            ICommand command = dependencyPropertyChangedEventArgs.NewValue as ICommand;
            if (command == null)
            {
                return;
            }

            var listBoxItem = dependencyObject as ListBoxItem;

            if (listBoxItem != null)
            {
                // Removing before adding keeps a single subscription per item when the command is
                // set several times; the handler is static, so the removal matches it.
                listBoxItem.MouseDoubleClick -= ListBoxItemMouseDoubleClick;
                listBoxItem.MouseDoubleClick += ListBoxItemMouseDoubleClick;
            }
        }

        /// <summary>
        /// Reads the command from the item at click time rather than capturing it, so the most
        /// recently set value is the one executed.
        /// </summary>
        private static void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            var dependencyObject = sender as DependencyObject;
            ICommand command = dependencyObject == null ? null : GetListBoxItemDoubleClickToCommand(dependencyObject);
            command?.Execute(null);
        }

        /// <summary>
        /// Attached ICommand run on each left mouse press over a FrameworkElement, with the
        /// element's DataContext as the parameter.
        /// </summary>
        public static readonly DependencyProperty MouseLeftButtonDownProperty =
            DependencyProperty.RegisterAttached("MouseLeftButtonDown",
            typeof(ICommand), typeof(Extensions),
            new PropertyMetadata(EnterMouseLeftButtonDownChanged)
        );

         public static ICommand GetMouseLeftButtonDown(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseLeftButtonDownProperty);
        }

        public static void SetMouseLeftButtonDown(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseLeftButtonDownProperty, value);
        }

        private static void EnterMouseLeftButtonDownChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ICommand command = dependencyPropertyChangedEventArgs.NewValue as ICommand;
            if (command == null)
            {
                return;
            }
            var frameworkElement = dependencyObject as FrameworkElement;

            // Non-FrameworkElement targets are skipped by the null-conditional. The delegate
            // captures the command from this change but reads DataContext at press time, so a
            // later DataContext change is seen.
            frameworkElement?.AddHandler(UIElement.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler(
                    delegate  
                    {
                        command.Execute(frameworkElement.DataContext);
                    }));
        }

        public static readonly DependencyProperty MouseDoubleClickProperty =
           DependencyProperty.RegisterAttached("MouseDoubleClick",
           typeof(ICommand), typeof(Extensions),
           new PropertyMetadata(EnterMouseDoubleClickChanged)
        );

        public static ICommand GetMouseDoubleClick(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MouseDoubleClickProperty);
        }

        public static void SetMouseDoubleClick(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MouseDoubleClickProperty, value);
        }

        private static void EnterMouseDoubleClickChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            ICommand command = dependencyPropertyChangedEventArgs.NewValue as ICommand;
            if (command == null)
            {
                return;
            }

            var frameworkElement = dependencyObject as FrameworkElement;

            // Double-click is detected on the left-button-down routed event by click count, so it
            // works on any FrameworkElement, not only on controls.
            frameworkElement?.AddHandler(UIElement.MouseLeftButtonDownEvent,
                new MouseButtonEventHandler(
                    delegate (object sender, MouseButtonEventArgs args)
                     {
                         // Only exactly two clicks fire: a single press reports ClickCount 1 and a
                         // third rapid press reports 3, and both are skipped.
                         if (args.ClickCount != 2)
                         {
                             return;
                         }
                         command.Execute(frameworkElement.DataContext);
                     }));
        }

        /// <summary>
        /// Attached ICommand run with a null parameter when Return is pressed on a
        /// FrameworkElement.
        /// </summary>
        public static readonly DependencyProperty EnterKeyToCommandProperty =
            DependencyProperty.RegisterAttached("EnterKeyToCommand",
            typeof(ICommand), typeof(Extensions),
            new PropertyMetadata(EnterKeyToCommandPropertyChanged)
        );

        public static ICommand GetEnterKeyToCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(EnterKeyToCommandProperty);
        }

        public static void SetEnterKeyToCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(EnterKeyToCommandProperty, value);
        }

        private static void EnterKeyToCommandPropertyChanged(
            DependencyObject dependencyObject, 
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs
        )
        {
            ICommand command = dependencyPropertyChangedEventArgs.NewValue as ICommand;
            if (command == null)
            {
                return;
            }

            var frameworkElement = dependencyObject as FrameworkElement;
            frameworkElement?.AddHandler(FrameworkElement.KeyDownEvent,
                new KeyEventHandler(
                    (sender, args) =>
                    {
                        // In WPF, Key.Return and Key.Enter are the same value.
                        // DeadCharProcessedKey covers a Return that arrives after a dead key,
                        // where Key itself reports DeadCharProcessed.
                        if (args.Key == Key.Return || args.DeadCharProcessedKey == Key.Return)
                        {
                            command.Execute(null);
                        }
                    }));
        }

        /// <summary>
        /// Attached ICommand that receives the target text of any Hyperlink clicked inside a
        /// FlowDocumentScrollViewer.
        /// </summary>
        public static readonly DependencyProperty RequestNavigateToCommandProperty =
            DependencyProperty.RegisterAttached("RequestNavigateToCommand",
            typeof(ICommand), typeof(Extensions),
            new PropertyMetadata(RequestNavigateToCommandPropertyChanged)
        );

        public static ICommand GetRequestNavigateToCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(RequestNavigateToCommandProperty);
        }

        public static void SetRequestNavigateToCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(RequestNavigateToCommandProperty, value);
        }

        private static void RequestNavigateToCommandPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs
        )
        {
            ICommand command = dependencyPropertyChangedEventArgs.NewValue as ICommand;
            if (command == null)
            {
                return;
            }

            var flowDocScrollViewer = dependencyObject as FlowDocumentScrollViewer;

            if(flowDocScrollViewer != null)
            {
                // RequestNavigate bubbles, so one handler on the viewer catches links anywhere in
                // its document. OriginalString passes the URI text as written, and a link with a
                // null Uri is skipped.
                flowDocScrollViewer.AddHandler(Hyperlink.RequestNavigateEvent, 
                    new RequestNavigateEventHandler((sender, e) =>
                    {
                        if (e.Uri != null)
                        {
                            string substringUri = e.Uri.OriginalString;
                            command.Execute(substringUri);

                        }
                    }));
            }
        }

        /// <summary>
        /// HTML shown in a FlowDocumentScrollViewer, converted by the HTML-to-FlowDocument
        /// conversion each time the bound text changes.
        /// </summary>
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached("Html",
            typeof(string), typeof(Extensions),
            new PropertyMetadata(HtmlPropertyChanged)
        );

        public static string GetHtml(DependencyObject obj)
        {
            return (string)obj.GetValue(HtmlProperty);
        }

        public static void SetHtml(DependencyObject obj, string value)
        {
            obj.SetValue(HtmlProperty, value);
        }

        /// <summary>
        /// Other target types are ignored; a null or non-string value becomes an empty string, so
        /// parsing receives text even when the binding is cleared.
        /// </summary>
        private static void HtmlPropertyChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            (dependencyObject as FlowDocumentScrollViewer)?.TryParseHtml(dependencyPropertyChangedEventArgs.NewValue as string ?? string.Empty);
        }
    }
}
