/*
 * Lets any WPF element marked with the IsDragSource attached property start a drag of a toolbox or
 * operator item onto the current scheme canvas. Setting the property hooks two preview mouse
 * handlers. The button press records the current canvas. The next mouse move with the button held
 * builds a shadow UI item, wraps it in a drag adorner and adds three tinted zones to the canvas.
 * While the blocking drag runs, the canvas DragOver handler colours the zones by item type and
 * moves the adorner, and DragLeave hides the adorner. All drag state lives in static fields, so
 * only one drag is tracked at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using Ixrano.RALSAVIA.Application.ViewModels.Operator;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application.DragDrop
{
    /// <summary>
    /// The drag and drop helper contains all the drag and drop logic.
    /// </summary>
    public class DragDropHelper
    {
        /// <summary>
        /// Adorner that shows the shadow item under the cursor. It is non-null only from its
        /// creation until DoDragDrop returns, and TargetDragOver checks this before doing anything.
        /// </summary>
        private static DragAdorner _dragAdorner;
        /// <summary>
        /// Canvas captured on the left button press. The mouse move handler does nothing while it
        /// is null, and a completed drag sets it back to null, so each drag needs a fresh press.
        /// </summary>
        private static DesignerCanvas _canvas;
        /// <summary>
        /// Shadow item of the current drag; TargetDragOver reads its Type to choose the zone
        /// colours.
        /// </summary>
        private static UIItem _item;

        /// <summary>
        /// Includes the drag and drop template
        /// </summary>
        public static readonly DependencyProperty DragDropTemplateProperty = DependencyProperty.RegisterAttached("DragDropTemplate",
                                                   typeof(DataTemplate),
                                                   typeof(DragDropHelper),
                                                   new UIPropertyMetadata(null));
        public static DataTemplate GetDragDropTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
        }

        public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(DragDropTemplateProperty, value);
        }

        /// <summary>
        /// Includes set to enable drag and drop
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
                                                   DependencyProperty.RegisterAttached("IsDragSource",
                                                   typeof(bool),
                                                   typeof(DragDropHelper),
                                                   new UIPropertyMetadata(false, new PropertyChangedCallback(IsDragSourceChanged)));

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }
        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }


        /// <summary>
        /// The callback runs only when the value changes, so each change to true adds the two
        /// handlers once and each change to false removes them. Objects that are not
        /// FrameworkElements are ignored.
        /// </summary>
        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is FrameworkElement fe)
            {
                if (e.NewValue.Equals(true))
                {
                    fe.PreviewMouseMove += new MouseEventHandler(FrameworkElementMouseMove);
                    fe.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(FrameworkElementPreviewMouseLeftButtonDown);
                }
                else
                {
                    fe.PreviewMouseMove -= FrameworkElementMouseMove;
                    fe.PreviewMouseLeftButtonDown -= FrameworkElementPreviewMouseLeftButtonDown;
                }
            }
        }
        /// <summary>
        /// Stores the selected designercanvas
        /// </summary>
        /// <param name="sender"> element that sends the information </param>
        /// <param name="e"> requested data </param>
        private static void FrameworkElementPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reading the canvas on the press, not on the move, ties the drag to the canvas that
            // was current when the button went down.
            _canvas = Project.Instance.CurrentCanvas;
        }

        /// <summary>
        /// Main logic for drag & drop. Checks if the current selected canvas is locked
        /// </summary>
        /// <param name="sender"> element that sends the information </param>
        /// <param name="e"> requested data </param>
        private static void FrameworkElementMouseMove(object sender, MouseEventArgs e)
        {
            // Either no press was recorded, or the previous drag has already cleared the canvas.
            if (_canvas == null)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The notification is raised on every move while the button is held over a locked
                // canvas.
                if (_canvas.IsLocked)
                {
                    _canvas.TriggerIsLockedNotificationCenter();
                }

                ToolBoxItem toolBoxItem = null;
                // The dragged item is found through the data context of the element that raised
                // the event. A ToolBoxItem is used as it is, and an operator view model supplies
                // its Enterprise item.
                if ((e.OriginalSource is FrameworkElement originalSource))
                {
                    if ((originalSource.DataContext is ToolBoxItem))
                    {
                        toolBoxItem = originalSource.DataContext as ToolBoxItem;
                    }
                    else if (originalSource.DataContext is OperatorItemViewModel operatorItemViewModel)
                    {
                        if (operatorItemViewModel.IsAvailableInConfiguration)
                        {
                            toolBoxItem = operatorItemViewModel.Enterprise;
                        }
                        else
                        {
                            // An operator that is not available in the configuration still gets a
                            // drag, but with no allowed effect, so the cursor shows it cannot be
                            // dropped. toolBoxItem stays null, so nothing further happens.
                            System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, operatorItemViewModel.Enterprise, DragDropEffects.None);
                        }
                    }
                }

                if ((toolBoxItem != null) && (_canvas != null))
                {
                    if (ProjectHandler.Instance.Project == null)
                    {
                        return;
                    }

                    // A new factory is built for each drag from the open project's language and
                    // item managers.
                    UIItemFactory uiItemFactory = new UIItemFactory(ProjectHandler.Instance.Project.LanguageManager, ProjectHandler.Instance.Project.ItemManager);

                    UIItem createdItem = null;
                    // Dragging a square or round signal configuration output also creates UI items
                    // for every related output that the signal configuration manager returns. The
                    // dragged item is skipped so it is not created twice, and only its result
                    // becomes the shadow.
                    if (toolBoxItem.ItemType == ItemType.DIGITAL_SOFTWARE_OUTPUT || toolBoxItem.ItemType == ItemType.VALUE_SOFTWARE_OUTPUT)
                    {
                        IReadOnlyCollection<ToolBoxItem> getSignalConfigOutputs = Project.Instance.SignalConfigurationManager.GetAllSignalConfigOutputs(toolBoxItem);
                        createdItem = uiItemFactory.CreateUIItem(toolBoxItem, _canvas);

                        if (getSignalConfigOutputs.Count > 0)
                        {
                            foreach (ToolBoxItem signalConfigOutput in getSignalConfigOutputs)
                            {
                                if (!signalConfigOutput.Equals(toolBoxItem))
                                {
                                    uiItemFactory.CreateUIItem(signalConfigOutput, _canvas);
                                }
                            }
                        }
                    }
                    else
                    {
                        createdItem = uiItemFactory.CreateUIItem(toolBoxItem, _canvas);
                    }

                    // _item is assigned even when creation returns null; in that case nothing else
                    // happens in this drag.
                    _item = createdItem;
                    if (createdItem != null)
                    {
                        var adornerLayer = AdornerLayer.GetAdornerLayer(_canvas);
                        // Without an adorner layer above the canvas there is nowhere to draw the
                        // shadow, so the drag is not started.
                        if (adornerLayer == null)
                        {
                            return;
                        }

                        // Be able to properly position the created component on the canvas instead of having it offset while drag and drop
                        _item = createdItem;
                        createdItem.IsUsedAsDragAndDropShadow = true;

                        _dragAdorner = new DragAdorner(_canvas, createdItem, adornerLayer);
                        // The adorner stays hidden until the first DragOver over the canvas shows
                        // it at the pointer.
                        _dragAdorner.Visibility = Visibility.Hidden;

                        // Three zones lie side by side, each as tall as the canvas, tinted at 0.1
                        // opacity and collapsed until DragOver shows them. Area1 is 400 wide at
                        // the left edge, Area2 is 300 wide at StartPositionForArea2, and Area3
                        // takes the canvas width less 700, e.g. 1300 on a canvas 2000 wide.
                        _canvas.Area1 = new Border() { Width = 400, Height = _canvas.Height, Opacity = 0.1, Visibility = Visibility.Collapsed };
                        Canvas.SetLeft(_canvas.Area1, 0);
                        _canvas.Children.Add(_canvas.Area1);

                        _canvas.Area2 = new Border() { Width = 300, Height = _canvas.Height, Opacity = 0.1, Visibility = Visibility.Collapsed };
                        Canvas.SetLeft(_canvas.Area2, _canvas.StartPositionForArea2);
                        _canvas.Children.Add(_canvas.Area2);

                        _canvas.Area3 = new Border() { Width = _canvas.Width - 700, Height = _canvas.Height, Opacity = 0.1, Visibility = Visibility.Collapsed };
                        Canvas.SetLeft(_canvas.Area3, _canvas.StartPositionForArea3);
                        _canvas.Children.Add(_canvas.Area3);

                        // The handlers are attached only for this drag, because DoDragDrop blocks
                        // until the drop or cancel and they are removed right after it returns.
                        _canvas.DragOver += TargetDragOver;
                        _canvas.DragLeave += CanvasDragLeave;

                        // The data is keyed by the item's runtime type, so a drop target must ask
                        // for that same type to get the ToolBoxItem back.
                        DataObject data = new DataObject(toolBoxItem.GetType(), toolBoxItem);
                        System.Windows.DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Copy);


                        _canvas.DragOver -= TargetDragOver;
                        _canvas.DragLeave -= CanvasDragLeave;

                        // Cleanup order after the drag: the adorner is destroyed first, then the
                        // zones are collapsed and removed, then the shadow item it displayed is destroyed.
                        _dragAdorner?.Destroy();
                        _canvas.Area1.Visibility = Visibility.Collapsed;
                        _canvas.Area2.Visibility = Visibility.Collapsed;
                        _canvas.Area3.Visibility = Visibility.Collapsed;
                        _canvas.Children.Remove(_canvas.Area1);
                        _canvas.Children.Remove(_canvas.Area2);
                        _canvas.Children.Remove(_canvas.Area3);
                        _dragAdorner = null;

                        createdItem.Destroy();
                        // With the canvas cleared, further moves with the button still held, for
                        // example after a cancelled drag, do nothing until the next press.
                        _canvas = null;
                    }
                }
            }
        }

        /// <summary>
        /// sets the drag items visibility to hidden
        /// </summary>
        /// <param name="sender"> element that sends the information </param>
        /// <param name="e"> requested data </param>
        private static void CanvasDragLeave(object sender, DragEventArgs e)
        {
            // Only the adorner is hidden when the pointer leaves the canvas; the zones keep their
            // last colours and visibility until the drag ends.
            _dragAdorner.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Drag and drop logic for colors that appears when drag dropping an item to the canvas
        /// </summary>
        /// <param name="sender"> element that sends the information </param>
        /// <param name="e"> requested data </param>
        private static void TargetDragOver(object sender, DragEventArgs e)
        {
            // DragOver acts only while a drag started by this helper is running; other drags over
            // the canvas pass through unhandled.
            if (_dragAdorner != null)
            {
                _dragAdorner.Visibility = Visibility.Visible;
                // The position is taken relative to the captured canvas, not the sender.
                Point position = e.GetPosition(_canvas);

                // The switch uses the shadow UI item's type. Green marks zones where the item may
                // be dropped and red marks zones where it may not.
                switch (_item.Type)
                {
                    #region Area 1 only
                    case ItemType.DIGITAL_INPUT:
                    case ItemType.ANALOG_INPUT:
                    case ItemType.VALUE_INPUT:
                    case ItemType.DIGITAL_INFOSIGNAL:
                    case ItemType.ANALOG_INFO_SIGNAL:
                    case ItemType.VALUE_INFO_SIGNAL:
                    case ItemType.DIGITAL_SOFTWARE_INPUT:
                    case ItemType.VALUE_SOFTWARE_INPUT:
                    case ItemType.INTERNAL_GET_SIGNAL:
                        // Area2 and Area3 are still shown, in red, so the refused zones are
                        // visible as well.
                        _canvas.Area1.Visibility = Visibility.Visible;
                        _canvas.Area2.Visibility = Visibility.Visible;
                        _canvas.Area3.Visibility = Visibility.Visible;
                        _canvas.Area1.Background = Brushes.LawnGreen;
                        _canvas.Area2.Background = Brushes.Red;
                        _canvas.Area3.Background = Brushes.Red;
                        break;
                    #endregion


                    #region All areas as it is possible to drop in any area
                    case ItemType.AND:
                    case ItemType.OR:
                    case ItemType.NOT:
                    case ItemType.BRANCH:
                    case ItemType.TOGGLE:
                    case ItemType.CONSTANT:
                    case ItemType.TIMER:
                    case ItemType.SETRESET:
                    case ItemType.ANALOGUESWITCH:
                    case ItemType.COMPARE:
                    case ItemType.ADD:
                    case ItemType.MULTIPLY:
                    case ItemType.DIVIDE:
                    case ItemType.SUBTRACT:
                    case ItemType.CONVERSION:
                    case ItemType.GREATERTHAN:
                    case ItemType.GREATERTHANOREQUALTO:
                    case ItemType.LESSTHAN:
                    case ItemType.LESSTHANOREQUALTO:
                    case ItemType.NOTEQUALTO:
                    case ItemType.EQUALTO:
                    case ItemType.UNITSCALING:
                    case ItemType.STEPWISELINEARCONVERSION:
                    case ItemType.ONDELAYTIMER:
                    case ItemType.OFFDELAYTIMER:
                    case ItemType.DIGITALSWITCH:
                    case ItemType.PULSEGENERATOR:
                    case ItemType.SAMPLEANDHOLDWITHPERSISTENT:
                    case ItemType.SETRESETWITHPERSISTENT:
                    case ItemType.TOGGLEWITHPERSISTENT:
                    case ItemType.BOOLEANSWITCH:
                    case ItemType.PUSHBUTTON:
                    case ItemType.PUSHBUTTONWITHPERSISTENT:
                        _canvas.Area1.Visibility = Visibility.Visible;
                        _canvas.Area2.Visibility = Visibility.Visible;
                        _canvas.Area3.Visibility = Visibility.Visible;
                        _canvas.Area1.Background = Brushes.LawnGreen;
                        _canvas.Area2.Background = Brushes.LawnGreen;
                        _canvas.Area3.Background = Brushes.LawnGreen;
                        break;
                    #endregion


                    #region Area 3 only
                    case ItemType.DIGITAL_OUTPUT:
                    case ItemType.ANALOG_OUTPUT:
                    case ItemType.VALUE_OUTPUT:
                    case ItemType.DIGITAL_OR_ANALOG_OUTPUT:
                    case ItemType.DIGITAL_OR_VALUE_OUTPUT:
                    case ItemType.DIGITAL_CONTROL_SIGNAL:
                    case ItemType.ANALOG_CONTROL_SIGNAL:
                    case ItemType.INTERNAL_SET_SIGNAL:
                    case ItemType.VALUE_CONTROL_SIGNAL:
                    case ItemType.DIGITAL_SOFTWARE_OUTPUT:
                    case ItemType.VALUE_SOFTWARE_OUTPUT:
                        _canvas.Area1.Visibility = Visibility.Visible;
                        _canvas.Area2.Visibility = Visibility.Visible;
                        _canvas.Area3.Visibility = Visibility.Visible;
                        // Once the tool box item's UsedInSchemesListChanged flag is set, every
                        // zone turns red, including Area3.
                        if (!_item.ToolBoxItem.UsedInSchemesListChanged)
                        {
                            _canvas.Area1.Background = Brushes.Red;
                            _canvas.Area2.Background = Brushes.Red;
                            _canvas.Area3.Background = Brushes.LawnGreen;
                        }
                        else
                        {
                            _canvas.Area1.Background = Brushes.Red;
                            _canvas.Area2.Background = Brushes.Red;
                            _canvas.Area3.Background = Brushes.Red;
                        }
                        break;
                    #endregion


                    #region All areas unless the item is already used in the schemes
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED:
                    case ItemType.FUNCTION_OBJECT_IXRANO_DEFINED_SWITCH:
                        _canvas.Area1.Visibility = Visibility.Visible;
                        _canvas.Area2.Visibility = Visibility.Visible;
                        _canvas.Area3.Visibility = Visibility.Visible;
                        // The flag test matches the output group: an unset flag gives three green
                        // zones and a set flag gives three red ones.
                        if (!_item.ToolBoxItem.UsedInSchemesListChanged)
                        {
                            _canvas.Area1.Background = Brushes.LawnGreen;
                            _canvas.Area2.Background = Brushes.LawnGreen;
                            _canvas.Area3.Background = Brushes.LawnGreen;
                        }
                        else
                        {
                            _canvas.Area1.Background = Brushes.Red;
                            _canvas.Area2.Background = Brushes.Red;
                            _canvas.Area3.Background = Brushes.Red;
                        }
                        break;
                    #endregion


                    // Types not listed collapse all zones, so no guidance is shown; the
                    // backgrounds are reset to green but stay invisible.
                    default:
                        _canvas.Area1.Visibility = Visibility.Collapsed;
                        _canvas.Area2.Visibility = Visibility.Collapsed;
                        _canvas.Area3.Visibility = Visibility.Collapsed;
                        _canvas.Area1.Background = Brushes.LawnGreen;
                        _canvas.Area2.Background = Brushes.LawnGreen;
                        _canvas.Area3.Background = Brushes.LawnGreen;
                        break;
                }
                // The canvas-relative point is scaled by the zoom factor before the adorner moves,
                // e.g. (100, 50) at zoom 1.5 places it at (150, 75).
                _dragAdorner.UpdatePosition(position.X * _canvas.ZoomFactor, position.Y * _canvas.ZoomFactor);
                // Marking the event handled stops it from routing further once the adorner is
                // positioned.
                e.Handled = true;
            }
        }
    }
}
