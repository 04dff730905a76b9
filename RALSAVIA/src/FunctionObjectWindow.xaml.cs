/*
 * Shows one function object's designer canvas in its own window, with a zoom slider, an
 * auto-resize command (Ctrl+1), a print preview (Ctrl+P) and a description pane that follows the
 * last clicked item. The constructor makes the window its own data context and sets the bound
 * properties. The Loaded handler then hooks up the slider and fixes its minimum, and slider
 * changes rescale the canvas while keeping its aspect ratio. Auto-resize lets the canvas size
 * itself and then moves the slider to match. Printing builds a flow document from a logo, the
 * function name and a picture of the canvas, and opens it in a modal viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.Taldanex.LogFramework;
using System.Windows.Documents;
using Ixrano.RALSAVIA.PresentationFramework;

namespace Ixrano.RALSAVIA.Application
{
    public partial class FunctionObjectWindow
    {
        /// <summary>
        /// Static, so each command and its gesture exist once for the type; each window adds its
        /// own bindings in SetupCommands, and a binding only applies while focus is inside that
        /// window.
        /// </summary>
        public static RoutedCommand PrintCommand { get; private set; }
        public static RoutedCommand AutoResizeCommand { get; private set; }

        /// <summary>
        /// Runs once before the first window is built, creating both routed UI commands with their
        /// key gestures: Ctrl+1 for auto-resize and Ctrl+P for print.
        /// </summary>
        static FunctionObjectWindow()
        {
            InputGestureCollection autoResizeGestures = new InputGestureCollection
            {
                new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1")
            };
            AutoResizeCommand = new RoutedUICommand("AutoResizeCommand", "AutoResizeCommand", typeof(FunctionObjectWindow), autoResizeGestures);

            InputGestureCollection printCommandGestures = new InputGestureCollection
            {
                new KeyGesture(Key.P, ModifierKeys.Control, "Ctrl+P")
            };
            PrintCommand = new RoutedUICommand("PrintCommand", "PrintCommand", typeof(FunctionObjectWindow), printCommandGestures);
        }

        /// <summary>
        /// Leaves UIFunctionObject unset and wires no events, commands or view model; only the
        /// constructor taking a UIFunctionObject prepares the window for the bindings and handlers
        /// below.
        /// </summary>
        public FunctionObjectWindow()
        {
            InitializeComponent();
        }

        public FunctionObjectWindow(UIFunctionObject uiFunction)
        {
            InitializeComponent();
            // The window is its own binding source for the title, canvas, description width and
            // expander state. These properties raise no change notification, so the view only sees
            // the values they hold when the bindings are evaluated.
            DataContext = this;
            UIFunctionObject = uiFunction;
            DescriptionViewWidth = new GridLength(200);
            IsDescriptionViewExpanded = true;
            // The slider hookup waits for Loaded, because the canvas width is only measured then.
            Loaded += FunctionObjectWindowLoaded;
            Closing += FunctionObjectWindowClosing;
            ToolBoxItemInformationViewModel = new ToolBoxItemInformationViewModel();

            SetupCommands();
        }

        private void FunctionObjectWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When using a pre-made layout together with not unloading the content the garbage collector will not be able to dispose this window, because we keep a live object of the control.
            _designerCanvasContentPresenter.Content = null;
        }

        private void FunctionObjectWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Subscribed only after load, so no slider change can rescale the canvas before the
            // minimum is set from the measured width.
            _slider.ValueChanged += SliderValueChanged;

            // We must do this here because the actual width of the canvas is not set before the control is loaded.
            _slider.Minimum = UIFunctionObject.DesignerCanvas.ActualWidth;
        }

        /// <summary>
        /// Set once by the constructor; every handler here reads its DesignerCanvas or ToolBoxItem.
        /// </summary>
        public UIFunctionObject UIFunctionObject { get; private set; }

        public GridLength DescriptionViewWidth { get; set; }

        public bool IsDescriptionViewExpanded { get; set; }

        public ToolBoxItemInformationViewModel ToolBoxItemInformationViewModel { get; private set; }

        private void SetupCommands()
        {
            CommandBinding autoResizeCommandBinding = new CommandBinding(AutoResizeCommand);
            autoResizeCommandBinding.Executed += AutoResizeCommandExecuted;
            autoResizeCommandBinding.CanExecute += AutoResizeCommandCanExecute;

            CommandBinding printCommandBinding = new CommandBinding(PrintCommand);
            printCommandBinding.Executed += PrintCommandExecuted;
            printCommandBinding.CanExecute += PrintCommandCanExecute;

            CommandBindings.Add(autoResizeCommandBinding);
            CommandBindings.Add(printCommandBinding);
        }

        /// <summary>
        /// Auto-resize is offered only while a project exists, whereas Print is always enabled.
        /// </summary>
        void AutoResizeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project.Instance.ProjectExists;
        }

        void AutoResizeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ResizeCanvas();
        }

        private void PrintCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// The viewer is shown modally; if showing it throws, the message is logged as a serious
        /// event and the viewer is closed.
        /// </summary>
        private void PrintCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            FlowDocument fd = CreateFlowDocumentOfFunctionObject();

            FlowDocViewer flowDocViewer = new FlowDocViewer(UIFunctionObject.ToolBoxItem.PresentationText, fd);
            try
            {
                flowDocViewer.ShowDialog();
            }
            catch (Exception exception)
            {
                LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent(exception.Message);
                flowDocViewer.Close();
            }
        }

        private void SliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (UIFunctionObject.DesignerCanvas == null)
            {
                return;
            }
            // Keeps the canvas aspect ratio: a canvas of 800 by 600 gives a ratio of 0.75, so a
            // slider value of 1000 asks for 1000 by 750. The new size is applied only when
            // IsSizeOutsideItemBounds returns true; otherwise the canvas keeps its current size.
            double ratio = UIFunctionObject.DesignerCanvas.ActualHeight / UIFunctionObject.DesignerCanvas.ActualWidth;
            double newWidth = _slider.Value;
            double newHeight = _slider.Value * ratio;
            if (UIFunctionObject.DesignerCanvas.IsSizeOutsideItemBounds(newWidth, newHeight))
            {
                UIFunctionObject.DesignerCanvas.Width = newWidth;
                UIFunctionObject.DesignerCanvas.Height = newHeight;
            }
        }

        /// <summary>
        /// Setting the slider value afterwards raises ValueChanged when the value actually changes,
        /// so SliderValueChanged runs with the new width and the thumb reflects the auto-sized
        /// canvas.
        /// </summary>
        private void ResizeCanvas()
        {
            UIFunctionObject.DesignerCanvas.AutoResizeCanvas();
            _slider.Value = UIFunctionObject.DesignerCanvas.Width;
        }

        /// <summary>
        /// Updates the description pane after each left click in the window. The pane is first
        /// cleared, then filled from the first canvas child UIItem under the mouse; only one item
        /// is shown because the loop returns at once. A click with no item under the mouse shows
        /// the function object's own description. Nothing happens when the canvas is null.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            if (UIFunctionObject.DesignerCanvas == null)
            {
                return;
            }

            // Clear description path to prevent invalid UIItems with functions from output extended info
            ToolBoxItemInformationViewModel.ShowDescription(null, false);

            IEnumerable<UIItem> itemsUnderMouse = UIFunctionObject.DesignerCanvas.Children.OfType<UIItem>().Where(c => c.IsMouseOver);

            foreach (UIItem item in itemsUnderMouse)
            {
                ToolBoxItemInformationViewModel.ShowDescription(item.ToolBoxItem, false);
                return;
            }

            // If no item is under mouse, then revert back to UIFunctionObject information
            ToolBoxItemInformationViewModel.ShowDescription(UIFunctionObject.ToolBoxItem, false);
        }

        /// <summary>
        /// Method to create a flowdocument of the function object being viewed in the the Function object window.
        /// </summary>
        /// <returns>A flow document containing header, print screen of function object. This flow document can be sent
        /// to print directly</returns>
        private FlowDocument CreateFlowDocumentOfFunctionObject()
        {
            //This flow document will be the complete flow document containing header, different section etc.
            FlowDocument fd = new FlowDocument();

            //Add Ixrano logo in the beginning of the document
            BlockUIContainer imageBlock = new BlockUIContainer(Utils.CreateImage("pack://application:,,,/RALSAVIA;component/Resources/ixrano.jpg"));
            fd.Blocks.Add(imageBlock);

            //Main document heading
            Bold titleBold = new Bold
            {
                FontSize = 30
            };
            Paragraph paragraphHeading = new Paragraph
            {
                TextAlignment = TextAlignment.Center
            };
            paragraphHeading.Inlines.Add(titleBold);
            fd.Blocks.Add(paragraphHeading);

            //Function object header.
            Bold functionNameBold = new Bold
            {
                FontSize = 22
            };
            functionNameBold.Inlines.Add(new Run(UIFunctionObject.ToolBoxItem.PresentationText));
            Paragraph paraFunctionObject = new Paragraph
            {
                TextAlignment = TextAlignment.Center
            };
            paraFunctionObject.Inlines.Add(functionNameBold);
            fd.Blocks.Add(paraFunctionObject);

            //Get the image of the function object.
            Utils.ExportToPngInMemory(UIFunctionObject.DesignerCanvas);
            // The picture width follows the canvas but is capped at 650 device-independent units,
            // so a 900-wide canvas prints at 650 while a 400-wide one keeps 400.
            double Width = UIFunctionObject.DesignerCanvas.ActualWidth;

            if (Width > 650)
            {
                Width = 650;
            }

            Image im = new Image
            {
                Width = Width
            };
            // The picture is read from the clipboard; if the clipboard holds no image, the Image
            // block is still added, with no source.
            if (System.Windows.Clipboard.ContainsImage())
            {
                im.Source = System.Windows.Clipboard.GetImage();
            }

            BlockUIContainer uiBlock = new BlockUIContainer(im);

            fd.Blocks.Add(uiBlock);

            return fd;
        }

        /// <summary>
        /// The Visualize button only forwards to TriggerNotificationOnAffectedItem on the function
        /// object; the window keeps no state for it.
        /// </summary>
        private void VisualizeButtonClick(object sender, RoutedEventArgs e)
        {
            UIFunctionObject.TriggerNotificationOnAffectedItem();
        }
    }
}
