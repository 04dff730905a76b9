/*
 * Opens and refreshes live signal charts for pins, either one window per pin, opened through the
 * static ShowGraph event, or one combined window built from a list of pins. StartTimer starts a
 * periodic timer and a background loop that polls the online status once a second into
 * IsConnected. On each tick, when connected, the refresh is handed to the WPF dispatcher, which
 * reads every open window's pin value and appends it to that window's series. Single-pin windows
 * are kept in a dictionary keyed by pin ID and the combined window in its own field, and their
 * close handlers remove them so a later request builds a new one. Dispose stops the timer, closes
 * all windows and detaches from the static event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;
using Obvavia.Graph;
using Ixrano.RALSAVIA.Infrastructure;
using Ixrano.RALSAVIA.Logic;
using Ixrano.RALSAVIA.Logic.UIItems;
using Ixrano.RALSAVIA.PresentationFramework;
using Timer = System.Timers.Timer;

namespace Ixrano.RALSAVIA.Application
{
	public class ChartWindowHandler : IDisposable
	{
		private bool _disposed;
		/// <summary>
		/// Keyed by pin ID so a second request for the same pin brings the existing window forward
		/// instead of opening another; entries are removed when their window closes.
		/// </summary>
		private readonly ConcurrentDictionary<string, ChartViewerWindow> _chartWindows;
		/// <summary>
		/// The single combined window built from a pin list; its Tag holds that list, and null
		/// means no combined window is open.
		/// </summary>
		private ChartViewerWindow _chartViewerWindow;
		private Timer _timer;

		private CancellationTokenSource _connectionTaskCancellationToken;
		private bool _drawSerie;

		public ChartWindowHandler()
		{
			this._chartWindows = new ConcurrentDictionary<string, ChartViewerWindow>();
			// The static event keeps a reference to this handler until Dispose detaches it.
			UIInputOutput.ShowGraph += this.ShowChartWindow;
		}

		~ChartWindowHandler()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Written by the polling task about once a second and read by the timer handler on another
		/// thread, so a tick sees the status from the last completed poll.
		/// </summary>
		public bool IsConnected { private get; set; }

		private void Dispose(bool disposing)
		{
			if (!this._disposed)
			{
				// Windows, the timer and the static event are only touched on an explicit Dispose,
				// never from the finalizer path.
				if (disposing)
				{
					this.StopTimer();
					this.Clear();
					UIInputOutput.ShowGraph -= this.ShowChartWindow;
				}

				this._disposed = true;
			}
		}

		#region Timer

		/// <summary>
		/// The interval is in milliseconds, as System.Timers.Timer expects; calling again replaces
		/// the running timer and restarts the polling task, so only one of each runs.
		/// </summary>
		public void StartTimer(double interval)
		{
			if (this._timer != null)
			{
				this.StopTimer();
			}

			this._timer = new Timer(interval);
			this._timer.Elapsed += this.UpdateChartsWhenTimerHasElapsed;
			this._timer.Start();

			this.StartHasConnectionTask();
		}

		private void StartHasConnectionTask()
		{
			// Cancelling the previous source ends its loop at the next check, within about one
			// second because of the sleep.
			this._connectionTaskCancellationToken?.Cancel();

			this._connectionTaskCancellationToken = new CancellationTokenSource();
			// The loop captures this local rather than the field, because StopTimer sets the field
			// to null and a restart replaces it; each loop watches only its own source.
			var cancellationTokenSource = this._connectionTaskCancellationToken;

			System.Threading.Tasks.Task.Factory.StartNew(
				() =>
				{
					while (!cancellationTokenSource.IsCancellationRequested)
					{
						this.IsConnected = RalsaviaManager.Instance.ReadOnlineStatus();

						// Wait 1 second until next read of online status
						Thread.Sleep(1000);
					}
				}, this._connectionTaskCancellationToken.Token);
		}

		public void StopTimer()
		{
			if (this._timer != null)
			{
				this._timer.Elapsed -= this.UpdateChartsWhenTimerHasElapsed;
				this._timer.Stop();
			}

			this._timer = null;

			// Request cancel the has connection task
			if (this._connectionTaskCancellationToken != null)
			{
				this._connectionTaskCancellationToken.Cancel();
				this._connectionTaskCancellationToken = null;
			}
		}

		#endregion

		public void Clear()
		{
			// Closed handlers are detached before closing, so the close callbacks do not run while
			// the dictionary and field are reset here.
			foreach (var entry in this._chartWindows)
			{
				entry.Value.Closed -= this.ChartWindowClosed;
				entry.Value.Close();
			}

			this._chartWindows.Clear();

			if (this._chartViewerWindow != null)
			{
				this._chartViewerWindow.Closed -= this.ChartViewerWindowClosed;
				this._chartViewerWindow.Close();
				this._chartViewerWindow = null;
			}
		}

		/// <summary>
		/// Called when the display interval time has elapsed. Updates the chart windows with new debug values
		/// </summary>
		private void UpdateChartsWhenTimerHasElapsed(object sender, ElapsedEventArgs e)
		{
			// Elapsed runs on a thread-pool thread; while offline the tick is dropped and the
			// charts simply stop advancing.
			if (!this.IsConnected)
			{
				return;
			}

			var dispatch = System.Windows.Application.Current.Dispatcher;
			// The windows belong to the UI thread, so the update is queued on the dispatcher
			// rather than run here.
			dispatch.BeginInvoke(new Action(this.UpdateChartsWhenTimerHasElapsedInternal));
		}

		private void UpdateChartsWhenTimerHasElapsedInternal()
		{
			foreach (var entry in this._chartWindows)
			{
				var window = entry.Value;

				if (window.Tag is UIInputOutput)
				{
					var uiInputOutput = window.Tag as UIInputOutput;
					this.UpdateWindowWithValueFromPin(uiInputOutput, window);
				}
			}

			// Update any cluster pin instrument window
			this.UpdateAllPinsChartViewWindow();
		}

		private void UpdateAllPinsChartViewWindow()
		{
			if (this._chartViewerWindow != null && (this._chartViewerWindow.Tag is List<UIInputOutput> uiInputOutputs))
			{
				foreach (var uiInputOutput in uiInputOutputs)
				{
					var value = this.GetValueFromPinInPercent(uiInputOutput);

					// Update the serie independent of the ixrano state, to be able to add or remove series.
					if (uiInputOutput.IxranoState == IxranoState.Active2 || uiInputOutput.IxranoState == IxranoState.NotActive)
					{
						this._chartViewerWindow.UpdateSerie(uiInputOutput, value);
					}
					else
					{
						this._chartViewerWindow.UpdateSerie(uiInputOutput, -10);
					}
				}
			}
		}


		private void UpdateWindowWithValueFromPin(UIInputOutput uiInputOutput, ChartViewerWindow chartWindow)
		{
			var val = this.GetValueFromPin(uiInputOutput);

			// Single-pin windows skip the sample entirely outside Pass or Fail, unlike the
			// combined window, which plots a placeholder.
			if (uiInputOutput.IxranoState == IxranoState.Active2 || uiInputOutput.IxranoState == IxranoState.NotActive)
			{
				chartWindow.UpdateSerie(uiInputOutput, val);
			}
		}

		private double GetValueFromPinInPercent(UIInputOutput uiInputOutput)
		{
			double value = this.GetValueFromPin(uiInputOutput);

			double percentage = 0;

			// Instrument readings are scaled against the read service range: with MinValue 0,
			// MaxValue 50 and a reading of 25, (25 - 0) / (50 - 0) * 100 gives 50. Without a read
			// service the result stays 0, and equal limits give a zero divisor, which in double
			// arithmetic yields NaN or infinity rather than an exception.
			if (uiInputOutput.IsInstrument)
			{
				var ioService = uiInputOutput.ToolBoxItemInputOutput.ReadIoService;

				if (ioService != null)
				{
					var maxValue = ioService.MaxValue;
					var minValue = ioService.MinValue;

					percentage = (value - minValue) / (maxValue - minValue) * 100;
				}
			}
			else
			{
				// Is Analog value is 0 - 1
				// Is Tristate value is 0 - 1, where 0 is False, 1 is HighZ
				// Is Digital value is 0 - 1, where 0 is Low, 1 is High
				percentage = value * 100;
			}

			return percentage;
		}


		private double GetValueFromPin(UIInputOutput uiInputOutput)
		{
			double value = 0;

			try
			{
				// An input is read through its first output connector and an output through its
				// first input connector; analog and instrument pins return the analog state, other
				// pins return 1 for HIGH and 0 otherwise.
				if (uiInputOutput.IsAnalog || uiInputOutput.IsInstrument)
				{
					switch (uiInputOutput)
					{
						case UIInput _:
							value = (double)((UIInput) uiInputOutput).OutputConnectors[0].AnalogState;
							break;
						case UIOutput _:
							value = (double)((UIOutput) uiInputOutput).InputConnectors[0].AnalogState;
							break;
					}
				}
				else
				{
					switch (uiInputOutput)
					{
						case UIInput _:
							value = ((UIInput) uiInputOutput).OutputConnectors[0].GraphicalState == GraphicalState.Active ? 1 : 0;
							break;
						case UIOutput _:
							value = ((UIOutput) uiInputOutput).InputConnectors[0].GraphicalState == GraphicalState.Active ? 1 : 0;
							break;
					}
				}
			}
			catch (Exception)
			{
				value = 0;
			}

			return value;
		}


		/// <summary>
		/// Only one combined window exists at a time: if it is already open, it is brought forward
		/// and the passed list is ignored.
		/// </summary>
		public void ShowChartWindow(List<UIInputOutput> uiInputOutputs)
		{
			if (this._chartViewerWindow != null)
			{
				this._chartViewerWindow.Activate();
				return;
			}


			var chartsData = new ObservableCollection<ChartViewerWindow.ChartsData>();
			var presentationUnit = string.Empty;

			int index = 1;
			// One small chart is built per pin, numbered from 1, with its Y axis titled by the
			// pin's presentation unit; the range from -5 to 105 fits percentages from 0 to 100.
			foreach (UIInputOutput uiInputOutput in uiInputOutputs)
			{
				presentationUnit = string.Empty;

				switch (uiInputOutput.Type)
				{
					case ItemType.ANALOG_INPUT:
					case ItemType.VALUE_INPUT:
					case ItemType.ANALOG_INFO_SIGNAL:
					case ItemType.VALUE_INFO_SIGNAL:
						presentationUnit = this.GetPresentationUnit((uiInputOutput as UIInput)?.OutputConnectors[0]);
						break;
					case ItemType.ANALOG_OUTPUT:
					case ItemType.VALUE_OUTPUT:
					case ItemType.ANALOG_CONTROL_SIGNAL:
					case ItemType.VALUE_CONTROL_SIGNAL:
						presentationUnit = this.GetPresentationUnit((uiInputOutput as UIOutput)?.InputConnectors[0]);
						break;
				}

				var chartViewer = new ChartViewer()
				{
					YMinValue = -5,
					YMaxValue = 105,
					GridThickness = 1.0,
					ShowGrid = true,
					ShowSeriesFilter = true,
					YResolution = 10,
					XResolution = 1.0,
					XMinValue = -100,
					XMaxValue = 0,
					XGridSize = 10,
					YAxisLinesVisible = true,
					XAxisLinesVisible = true,
					YGridSize = 5,
					YAxisTitleText = presentationUnit,
					ChartData = new ChartData(),
					Type = ChartViewer.ChartType.Lines,
					ShowAllGraphs = true
				};

				chartsData.Add(new ChartViewerWindow.ChartsData { Chart = chartViewer, ChartIndex = index });
				index++;
			}

			// The main chart plots every pin in percent; the Tag list is what the timer refresh
			// iterates.
			this._chartViewerWindow = new ChartViewerWindow
			{
				Tag = uiInputOutputs,
				BorderBrush = Brushes.Black,
				ChartViewer = {
					YMinValue = -5,
					YMaxValue = 105,
					GridThickness = 1.0,
					ShowGrid = true,
					ShowSeriesFilter = true,
					YResolution = 10,
					XResolution = 1.0,
					XMinValue = -100,
					XMaxValue = 0,
					XGridSize = 10,
					YAxisLinesVisible = true,
					XAxisLinesVisible = true,
					YGridSize = 5,
					YAxisTitleText = "%",
					UniqueDataColorForSeries = true,
					Type = ChartViewer.ChartType.Lines
				},
				Charts = chartsData
			};

			// Every small chart receives a series for every pin, but only the series whose
			// position matches the chart index is drawn: with three pins, chart 2 draws only the
			// second pin.
			foreach (var chart in chartsData)
			{
				int index2 = 1;
				foreach (var uiInputOutput in uiInputOutputs)
				{
					this._drawSerie = chart.ChartIndex == index2;
					this._chartViewerWindow.AddSerieToChart(uiInputOutput, chart.Chart, index2, this._drawSerie);
					index2++;
				}
			}

			this._chartViewerWindow.Closed += this.ChartViewerWindowClosed;
			this._chartViewerWindow.Show();
		}


		private string GetPresentationUnit(Connector connector)
		{
			// A null connector gives a null signal type and falls to the default case, which
			// returns an empty unit.
			switch (connector?.SignalType)
			{
				case SignalType.Analogue:
				case SignalType.Instrument:
				case SignalType.Potentiometer:
					return connector.PresentationUnit.Name;
				default:
					return "";
			}
		}


		/// <summary>
		/// Handler for the static ShowGraph event; the sender is the pin to chart, and any other
		/// sender is ignored.
		/// </summary>
		private void ShowChartWindow(object sender, EventArgs e)
		{
			if (sender is UIInputOutput)
			{
				var uiInputOutput = sender as UIInputOutput;

				//Activate the window if it exists
				if (this._chartWindows.ContainsKey(uiInputOutput.ID))
				{
					this._chartWindows[uiInputOutput.ID].Activate();
					return;
				}

				var ioService = uiInputOutput.ToolBoxItemInputOutput.ReadIoService;
				var yMin = 0.0;
				var yMax = 1.0;
				var yStep = 1.0;
				var measureUnitTuple = String.Empty;

				// Non-instrument pins keep the range 0 to 1 with step 1, matching the 0 and 1
				// values read for them.
				if (uiInputOutput.IsInstrument)
				{
					if (ioService != null)
					{
						yMin = ioService.MinValue;
						yMax = ioService.MaxValue;
						yStep = ioService.Resolution;
					}
				}

				var chartWindow = new ChartViewerWindow
				{
					Owner = System.Windows.Application.Current.MainWindow,
					Title = uiInputOutput.ToolBoxItem.PresentationText,
					Tag = uiInputOutput,
					ChartViewer =
					{
						HeaderTitleFontSize = 20,
						YMinValue = yMin,
						YMaxValue = yMax,
						GridThickness = 1.0,
						ShowGrid = true,
						YResolution = yStep,
						XResolution = 1.0,
						XMinValue = -100,
						XMaxValue = 0,
						XGridSize = 10,
						YAxisLinesVisible = true,
						XAxisLinesVisible = true,
						YAxisTitleRotation = 270,
						YGridSize = 5,
						YAxisTitleText = measureUnitTuple,
						UniqueDataColorForSeries = true,
						Type = ChartViewer.ChartType.Lines
					}
				};

				// The grid step aims at about fifteen divisions and is then raised to a whole
				// number that divides the larger axis limit. For 0 to 100, 100 / 15 = 6.67 is
				// truncated to 6; 6, 7, 8 and 9 leave remainders and 10 divides 100, so the step
				// is 10. Ranges of 15 or less get a step of 1.
				var height = yMax - yMin;
				var yGridSize = (double) height / 15;

				if (yGridSize > 1)
				{
					var yGridSizeRounded = (int) yGridSize;

					// When the negative limit has the larger magnitude, max is yMin itself, and %
					// still works on it; because the step starts at 1 or more, the loop ends at
					// the latest when the step reaches the magnitude of max.
					var max = (int) (yMax > -yMin ? yMax : yMin);

					while (max % yGridSizeRounded != 0)
					{
						yGridSizeRounded += 1;
					}

					yGridSize = yGridSizeRounded;
				}
				else
				{
					yGridSize = 1;
				}

				chartWindow.ChartViewer.YGridSize = yGridSize;

				chartWindow.AddSerieToChart(uiInputOutput, chartWindow.ChartViewer, 1, true);

				// The ID was checked as absent above, so TryAdd registers this window under it.
				this._chartWindows.TryAdd(uiInputOutput.ID, chartWindow);

				chartWindow.Closed += this.ChartWindowClosed;
				chartWindow.Show();
			}
		}

		private void ChartViewerWindowClosed(object sender, EventArgs e)
		{
			// Uses the field rather than the sender; clearing it lets the next ShowChartWindow
			// call build a fresh combined window.
			this._chartViewerWindow.Closed -= this.ChartViewerWindowClosed;
			this._chartViewerWindow = null;
		}

		private void ChartWindowClosed(object sender, EventArgs e)
		{
			if (sender is ChartViewerWindow)
			{
				var chartViewerWindow = sender as ChartViewerWindow;
				chartViewerWindow.Closed -= this.ChartWindowClosed;

				// The pin ID in the Tag is the dictionary key, so removing it lets the next
				// request for that pin open a new window.
				if (chartViewerWindow.Tag is UIInputOutput)
				{
					var ui = chartViewerWindow.Tag as UIInputOutput;
					ChartViewerWindow poppedOutValue;
					this._chartWindows.TryRemove(ui.ID, out poppedOutValue);
				}
			}
		}
	}
}
