/*
 * Shows a recorded freeze-frame snapshot of a scheme on a copy of the selected fault-search
 * entry's canvas. Initialize copies the canvas, makes the copy the project's current canvas, loads
 * the snapshot simulation from the entry's freeze-frame bytes and wires the mouse handlers;
 * WindowClosing puts the original canvas back, so every opening is paired with a close.
 * Middle-button drags, or left-button drags while the canvas has panning enabled, scroll the view
 * through _lastDragPoint, which is set on press, advanced on move and cleared on release. Toolbar
 * buttons and Ctrl+1 resize the canvas, and left clicks fill the description panel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixrano.RALSAVIA.Application.ViewModels;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Ixrano.Taldanex.LogFramework;

namespace Ixrano.RALSAVIA.Application.FaultSearch
{
	public partial class FreezeFrameWindow : Window, INotifyPropertyChanged
	{
		// member variables
		private DesignerCanvas _designerCanvas;
		/// <summary>
		/// The canvas that was current before this window swapped in its copy; WindowClosing
		/// restores it.
		/// </summary>
		private DesignerCanvas _originalCanvas;
		private FaultSearchWindow _faultSearchWindow;
		/// <summary>
		/// Viewer-relative point of the previous drag step; it is null when no drag is in progress,
		/// and MouseMove then ignores the movement.
		/// </summary>
		private Point? _lastDragPoint;
		private SnapshotSimulation _simulation;

		/// <summary>
		/// Default readonly routed commands used in the view.
		/// </summary>
		public static RoutedCommand AutoResizeCommand { get; }

		/// <summary>
		/// Registers Ctrl+1 as the gesture for AutoResizeCommand; the gesture reaches
		/// AutoResizeCommandExecuted only through the binding that SetupCommands adds.
		/// </summary>
		static FreezeFrameWindow()
		{
			var gestures = new InputGestureCollection
			{
				new KeyGesture(Key.D1, ModifierKeys.Control, "Ctrl+1")
			};
			AutoResizeCommand = new RoutedUICommand(
				"AutoResizeCommand", "AutoResizeCommand", typeof(FunctionObjectWindow), gestures);
		}

		private readonly string _title;

		private string _windowTitle;

		public FreezeFrameWindow(FaultSearchWindow faultSearchWindow, string schemeName)
		{
			InitializeComponent();
			Initialize(faultSearchWindow);
			// The title still holds the markup value here, before the scheme name is appended; for
			// example, schemeName "Door" gives "Freeze frame - Door".
			_title = Title;
			WindowTitle = schemeName;
			Title = Title + " - " + WindowTitle;
		}

		private void FreezeFrameWindowLoaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Initializes freeze frame window
		/// </summary>
		private void Initialize(FaultSearchWindow faultSearchWindow)
		{
			// Every failure here is logged and swallowed, so the window still opens; if the copy
			// was never made, DesignerCanvas stays null, and the handlers below return early on a
			// null canvas.
			try
			{
				// set owner windows
				var ownerWindow = Utils.ActiveWindow();
				if (ownerWindow != null)
				{
					Owner = ownerWindow;
				}
				else
				{
					// With no active window to own this one, the window is centred on screen
					// instead.
					WindowStartupLocation = WindowStartupLocation.CenterScreen;
					Owner = null;
				}

				// The scroll viewer's content is bound to DesignerCanvas, so the window serves as
				// its own binding source.
				DataContext = this;

				Loaded += FreezeFrameWindowLoaded;
				SetupCommands();

				InData = faultSearchWindow.SelectedFaultSearchInData;
				_faultSearchWindow = faultSearchWindow;

				if (faultSearchWindow.SelectedFaultSearchInData != null)
				{
					// The view works on a copy of the entry's canvas, and the copy becomes the
					// project's current canvas until WindowClosing restores _originalCanvas.
					DesignerCanvas = InData.DesignerCanvas.Copy();

					_originalCanvas = Project.Instance.CurrentCanvas;
					Project.Instance.CurrentCanvas = DesignerCanvas;

					foreach (var uiItem in DesignerCanvas.GetAllUIItems())
					{
						// Constant items on the copy have their constant image hidden.
						if (uiItem is UIConstant item)
						{
							item.ShowConstantImage = false;
						}
					}
				}

				ToolBoxItemInformationViewModel = new ToolBoxItemInformationViewModel();
				Project = Project.Instance;
				ProjectHandler = ProjectHandler.Instance;

				// The up handler is attached to both the preview and the bubbling event; it only
				// resets cursor, capture and drag state, so running it twice for one release
				// leaves the same result.
				FreezeFrameScrollViewer.PreviewMouseDown += FreezeFrameScrollViewer_MouseButtonDown;
				FreezeFrameScrollViewer.PreviewMouseUp += FreezeFrameScrollViewer_MouseButtonUp;
				FreezeFrameScrollViewer.MouseUp += FreezeFrameScrollViewer_MouseButtonUp;
				FreezeFrameScrollViewer.MouseMove += FreezeFrameScrollViewer_MouseMove;

				try
				{
					// The simulation is built from the entry's freeze-frame bytes after the copy
					// has become the current canvas; a snapshot rejected with
					// InvalidSnapshotException is reported to the user, and the window stays open
					// without a simulation.
					_simulation = ProjectHandler.GetSnapshotSimulation(InData.FreezeFrameData);
					_simulation.Show();
				}
				catch (InvalidSnapshotException error)
				{
					LogHandlerFactory.CommonLogHandler.WriteWarningLogEvent("Failed to load snapshot simulation: " + Utils.GetCompleteExceptionInfo(error));
					Owner = null;

					ExtendedMessageBox.SafeShow(
						Utils.GetText("SnapshotInvalidText"), 
						Utils.GetText("SnapshotInvalidHeader"), 
						ExtendedMessageBoxButton.OK, 
						ExtendedMessageBoxImage.Error);
				}
			}
			catch (Exception error)
			{
				LogHandlerFactory.CommonLogHandler.WriteSeriousLogEvent("Failed to initialize freeze frame snapshot: " + Utils.GetCompleteExceptionInfo(error));
				Owner = null;
			}
		}

		public DesignerCanvas DesignerCanvas
		{
			get => _designerCanvas;
			set
			{
				_designerCanvas = value;
				// Raising the notification makes the bound scroll viewer pick up the new canvas.
				OnPropertyChanged(nameof(DesignerCanvas));
			}
		}

		public string WindowTitle
		{
			get => _windowTitle;
			set
			{
				_windowTitle = value;
				OnPropertyChanged(nameof(WindowTitle));
			}
		}

		public ProjectHandler ProjectHandler { get; private set; }

		public Project Project { get; private set; }

		public FaultSearchInData InData { get; set; }

		public ToolBoxItemInformationViewModel ToolBoxItemInformationViewModel { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Sets up the window's routed commands in the command binding collection
		/// </summary>
		private void SetupCommands()
		{
			var binding = new CommandBinding(AutoResizeCommand);
			binding.Executed += AutoResizeCommandExecuted;
			binding.CanExecute += AutoResizeCommandCanExecute;
			CommandBindings.Add(binding);
		}

		/// <summary>
		/// Event handler for the HideAliasesOnToggleButton_Click event
		/// </summary>
		private void HideAliasesOnToggleButtonClick(object sender, RoutedEventArgs e)
		{
			if (sender is ToggleButton toggleButton)
			{
				// A null IsChecked counts as false.
				ProjectHandler.HideAliases(toggleButton.IsChecked.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Event handler for CanExecute event for the autoResize command.
		/// </summary>
		private void AutoResizeCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// The command is enabled whenever the project reports that a project exists, even if
			// this window has no canvas; ResizeCanvas handles the null case itself.
			e.CanExecute = Project.Instance.ProjectExists;
		}

		/// <summary>
		/// Event handler for autoResize command exection.
		/// </summary>
		private void AutoResizeCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			ResizeCanvas();
		}

		/// <summary>
		/// Automatically resizes the designer canvas.
		/// </summary>
		private void ResizeCanvas()
		{
			if (DesignerCanvas == null)
			{
				return;
			}

			DesignerCanvas.AutoResizeCanvas();
		}

		/// <summary>
		/// Event handler for FreezeFrameScrollViewer_MouseButtonDown event.
		/// </summary>
		private void FreezeFrameScrollViewer_MouseButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (_designerCanvas == null)
			{
				return;
			}

			// A middle press always starts panning and switches it on for the canvas; a left press
			// pans only if the canvas already has panning enabled.
			if ((e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed) ||
				(e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed
				&& _designerCanvas.PanningEnabled))
			{
				_designerCanvas.PanningEnabled = true;
				var mousePosition = e.GetPosition(FreezeFrameScrollViewer);
				// Only presses inside the viewport start a drag; a press over a scroll bar lies
				// beyond ViewportWidth or ViewportHeight, so it does not capture the mouse.
				if (mousePosition.X <= FreezeFrameScrollViewer.ViewportWidth
					&& mousePosition.Y <= FreezeFrameScrollViewer.ViewportHeight)
				{
					var cursor =
						Utils.GetCursor("hand_grab.cur");
					FreezeFrameScrollViewer.Cursor = cursor;
					_lastDragPoint = mousePosition;
					// Capture keeps MouseMove events arriving while the pointer is dragged, until
					// a button release frees it.
					Mouse.Capture(FreezeFrameScrollViewer);
				}
			}
		}

		/// <summary>
		/// Event handler for FreezeFrameScrollViewer_ButtonUp event.
		/// </summary>
		private void FreezeFrameScrollViewer_MouseButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (_designerCanvas == null || !_designerCanvas.PanningEnabled)
			{
				return;
			}

			// Toggle panning off if middle mouse button is left.
			if (e.ChangedButton == MouseButton.Middle)
			{
				FreezeFrameScrollViewer.Cursor = Cursors.Arrow;
				FreezeFrameScrollViewer.ReleaseMouseCapture();
				_lastDragPoint = null;
				_designerCanvas.PanningEnabled = false;

				EnablePanningButton.IsChecked = false;
			}
			else
			{
				// Releasing any other button ends only the current drag: panning stays enabled,
				// and the open-hand cursor shows that another drag can start.
				var cursor =
					Utils.GetCursor("hand_normal.cur");
				FreezeFrameScrollViewer.Cursor = cursor;
				FreezeFrameScrollViewer.ReleaseMouseCapture();
				_lastDragPoint = null;
			}
		}

		/// <summary>
		/// Event handler for FreezeFrameScrollViewer_MouseMove event.
		/// </summary>
		private void FreezeFrameScrollViewer_MouseMove(object sender, MouseEventArgs e)
		{
			if (_designerCanvas == null)
			{
				return;
			}

			// Panning needs a held button, panning enabled on the canvas and a drag started by a
			// press; each move scrolls opposite to the pointer delta, so the content follows the
			// hand.
			if (Mouse.MiddleButton == MouseButtonState.Pressed || Mouse.LeftButton == MouseButtonState.Pressed)
			{
				if (!_designerCanvas.PanningEnabled)
				{
					return;
				}

				if (_lastDragPoint != null)
				{
					var p = e.GetPosition(FreezeFrameScrollViewer);
					// Example: the previous point is (100,200) and the new one is (110,195), so dX
					// = 10 and dY = -5; the horizontal offset falls by 10 and the vertical offset
					// rises by 5.
					double dX = p.X - _lastDragPoint.Value.X;
					double dY = p.Y - _lastDragPoint.Value.Y;
					_lastDragPoint = p;

					FreezeFrameScrollViewer.ScrollToHorizontalOffset(FreezeFrameScrollViewer.HorizontalOffset - dX);
					FreezeFrameScrollViewer.ScrollToVerticalOffset(FreezeFrameScrollViewer.VerticalOffset - dY);

					// Leaving the viewport ends the drag and disables panning, as a middle release
					// does, but leaves the toolbar toggle as it is.
					if (p.X > FreezeFrameScrollViewer.ViewportWidth || p.X < 0 || p.Y > FreezeFrameScrollViewer.ViewportHeight || p.Y < 0)
					{
						FreezeFrameScrollViewer.Cursor = Cursors.Arrow;
						FreezeFrameScrollViewer.ReleaseMouseCapture();
						_lastDragPoint = null;
						_designerCanvas.PanningEnabled = false;
					}

					// The else-if chain changes at most one dimension per move, with height
					// checked first: dragging up or left grows the canvas by one unit, and
					// dragging down or right shrinks it unless it is at its minimum. In the
					// example above, with a vertical scroll bar shown, Height grows by 1 and Width
					// is untouched.
					if (FreezeFrameScrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Collapsed
						&& dY < 0)
					{
						_designerCanvas.Height += 1;
					}
					else if (FreezeFrameScrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Collapsed
						&& dY > 0
						&& !_designerCanvas.IsMinCanvasHeigt())
					{
						_designerCanvas.Height -= 1;
					}
					else if (FreezeFrameScrollViewer.ComputedHorizontalScrollBarVisibility != Visibility.Collapsed
						&& dX < 0)
					{
						_designerCanvas.Width += 1;
					}
					else if (FreezeFrameScrollViewer.ComputedHorizontalScrollBarVisibility != Visibility.Collapsed
						&& dX > 0
						&& !_designerCanvas.IsMinCanvasWidth())
					{
						_designerCanvas.Width -= 1;
					}
				}
			}
		}

		/// <summary>
		/// ShrinkCanvasHeightButton Click handler
		/// </summary>
		private void ShrinkCanvasHeight(object sender, RoutedEventArgs e)
		{
			if (_designerCanvas == null || _designerCanvas.IsMinCanvasHeigt())
			{
				return;
			}

			// Shrinks in steps of 100 until IsMinCanvasHeigt reports the minimum.
			_designerCanvas.Height = _designerCanvas.Height - 100;
		}

		/// <summary>
		/// ExpandCanvasHeightButton Click handler
		/// </summary>
		private void ExpandCanvasHeight(object sender, RoutedEventArgs e)
		{
			// Grows in steps of 100; the check is strictly greater than 100000, so a Height of
			// exactly 100000 can still reach 100100, after which no further step is taken.
			if (_designerCanvas == null || _designerCanvas.Height > 100000)
			{
				return;
			}

			_designerCanvas.Height = _designerCanvas.Height + 100;
		}

		/// <summary>
		/// ShrinkCanvasWidthButton Click handler
		/// </summary>
		private void ShrinkCanvasWidth(object sender, RoutedEventArgs e)
		{
			if (_designerCanvas == null || _designerCanvas.IsMinCanvasWidth())
			{
				return;
			}

			// Shrinks in steps of 100 until IsMinCanvasWidth reports the minimum.
			_designerCanvas.Width = _designerCanvas.Width - 100;
		}

		/// <summary>
		/// ExpandCanvasWidthButton Click handler.
		/// </summary>
		private void ExpandCanvasWidth(object sender, RoutedEventArgs e)
		{
			if (_designerCanvas == null || _designerCanvas.Width > 100000)
			{
				return;
			}

			// Grows in steps of 100 under the same 100000 limit as the height.
			_designerCanvas.Width = _designerCanvas.Width + 100;
		}

		/// <summary>
		/// Event handler for the unchecked event for the EnablePanningButton.
		/// </summary>
		private void EnablePanningButton_OnUnchecked(object sender, RoutedEventArgs e)
		{
			// Turning the toggle off only restores the arrow cursor; this handler leaves
			// PanningEnabled on the canvas unchanged.
			FreezeFrameScrollViewer.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// Event handler for the checked event for the EnablePanningButton.
		/// </summary>
		private void EnablePanningButton_OnChecked(object sender, RoutedEventArgs e)
		{
			// Turning the toggle on only switches to the open-hand cursor; this handler does not
			// set PanningEnabled.
			var cursor =
				Utils.GetCursor("hand_normal.cur");
			FreezeFrameScrollViewer.Cursor = cursor;
		}

		/// <summary>
		/// Event handler for the OnMouseLeftButtonUp for the Canvas.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (DesignerCanvas == null)
			{
				return;
			}

			// Clicks outside the canvas leave the current description untouched; clicks on the
			// canvas first clear it, so a click on an empty area leaves the panel empty.
			if (!DesignerCanvas.IsMouseOver)
			{
				return;
			}

			UpdateDescriptionView(null);

			// First get an item from UIItems
			UIItem tmpItem = DesignerCanvas.GetItemThatHasMouseOver();
			// If we got a function object we want to check if there is an item on top of that object instead
			if (tmpItem is UIFunctionObject)
			{
				UIItem tmpUiItem = ((UIFunctionObject)tmpItem).DesignerCanvas.GetItemThatHasMouseOver();
				// The nested item replaces the function object only when one is found; otherwise
				// the function object itself is described.
				if (tmpUiItem != null)
				{
					tmpItem = tmpUiItem;
				}
			}

			if (tmpItem != null)
			{
				UpdateDescriptionView(tmpItem.ToolBoxItem);
			}
		}

		/// <summary>
		///   Show description information of object object
		/// If toolBoxItem == null, description information list is disabled
		/// </summary>
		/// <param name="toolBoxItem">object item</param>
		private void UpdateDescriptionView(ToolBoxItem toolBoxItem)
		{
			if (toolBoxItem == null)
			{
				ToolBoxItemInformationViewModel.ShowDescription(null, false);
				return;
			}

			// First, add basic item description
			var html = new System.Text.StringBuilder();
			// The text is built as HTML: the item's description, then the control service
			// description for inputs that have one, then one list entry per user function; for
			// example, Name "F1" with NamePresentation "Lamp" gives <li><a href="F1">F1:
			// Lamp</a></li>.
			html.Append(toolBoxItem.Description);

			// Second, add function objects' description
			if (toolBoxItem is ToolBoxItemInput toolBoxIo && toolBoxIo.ControlIoService != null)
			{
				html.Append(toolBoxIo.ControlIoService.Description);
			}

			foreach (UserFunction function in toolBoxItem.UserFunctions)
			{
				html.Append("<li><a href=\"" + function.Name + "\">" + function.Name + ": " + function.NamePresentation + "</a></li>");
			}

			ToolBoxItemInformationViewModel.ShowDescription(html.ToString(), toolBoxItem);
		}

		private void WindowClosing(object sender, CancelEventArgs e)
		{
			// Clearing the content detaches the copied canvas from the scroll viewer, and, when a
			// copy was made, the project's current canvas goes back to the one saved in Initialize.
			FreezeFrameScrollViewer.Content = null;
			if (DesignerCanvas != null)
			{
				Project.Instance.CurrentCanvas = _originalCanvas;
			}
		}

		private void ButtonCloseClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
