/*
 * Window that plots live signal values: callers create series for UIInputOutput items with
 * AddSerieToChart and then stream readings into them with UpdateSerie. The window's Tag chooses
 * the layout. A List<UIInputOutput> there means every chart in Charts is fed, while anything else
 * feeds only the single ChartViewer.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using Ixrano.RALSAVIA.PresentationFramework;

    using Logic.UIItems;

    /// <summary>
    /// Interaction logic for ChartViewerWindow.xaml
    /// </summary>
    public partial class ChartViewerWindow
    {
        public ChartViewerWindow()
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.ChartViewer = new ChartViewer() { ChartData = new Ixrano.RALSAVIA.PresentationFramework.ChartData() };
            this.Charts = new ObservableCollection<ChartsData>();
            // ChartViewer and Charts (the caller sets Charts) change after the DataContext: bind them again when shown.
            this.Loaded += (sender, e) => { this.DataContext = null; this.DataContext = this; };
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;


            try
            {

                Window owner = Ixrano.RALSAVIA.Application.Utils.ActiveWindow();

                if (owner != null)
                {
                    this.Owner = owner;
                }
                else
                {
                    this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    this.Owner = null;
                }
            }
            catch(Exception)
            {
                this.Owner = null;
            }



        }

        public ChartViewer ChartViewer { get; private set; }

        public ObservableCollection<ChartsData> Charts { get; set; }

        public static readonly DependencyProperty ShowAllSignalsProperty = DependencyProperty.Register("ShowAllSignals", typeof(bool), typeof(ChartViewerWindow), new PropertyMetadata(false));

        public bool ShowAllSignals
        {
            get => (bool)GetValue(ShowAllSignalsProperty);
            set => SetValue(ShowAllSignalsProperty, value);
        }

        /// <summary>
        /// Each serie starts with no values and takes its ID and legend from the input/output.
        /// Whether to draw it is recorded in the IsChecked of a checkbox that is not placed in any
        /// layout here.
        /// </summary>
        public void AddSerieToChart(UIInputOutput uiInputOutput, ChartViewer chart, int index, bool drawSerie)
        {
            var chartSerie = new ChartSerie
            {
                SerieId = uiInputOutput.ID,
                Type = ChartViewer.ChartType.Fault,
                Values = new ObservableCollection<List<double>>(),
                SerieLegendText = uiInputOutput.PresentationText,
                SerieFirstColor = GetColorFromIndex(index),
                visibilityCondition = new CheckBox { IsChecked = drawSerie }
            };
            chart.ChartData.Data = chartSerie;
            // Tag must already be set for this flag to come out right, because it is recomputed
            // from Tag on every call.
            this.ShowAllSignals = this.Tag is List<UIInputOutput>;
        }

        /// <summary>
        /// Each reading becomes a one-element list appended to the serie with the item's ID, and
        /// IDs with no matching serie are ignored. In the multi-chart case, every chart holding
        /// that ID gets the value.
        /// </summary>
        public void UpdateSerie(UIInputOutput uiInputOutput, double value)
        {
            if (this.Tag is List<UIInputOutput>)
            {
                foreach (ChartsData chartsData in this.Charts)
                {
                    var chartSerie = chartsData.Chart.ChartData.GetChartSerie(uiInputOutput.ID);
                    if (chartSerie != null)
                    {
                        chartSerie.Values.Add(new List<double> { value });
                    }
                }
            }
            else
            {
                var chartSerie = this.ChartViewer.ChartData.GetChartSerie(uiInputOutput.ID);
                if (chartSerie != null)
                {
                    chartSerie.Values.Add(new List<double> { value });
                }
            }
        }

        /// <summary>
        /// Starting from white (255 in each channel), each channel is shifted by a fixed step per
        /// index and wrapped with % 255, so results stay between 0 and 254. Index 0 gives black,
        /// index 1 gives 110, 170, 20 and index 2 gives 220, 85, 40.
        /// </summary>
        private SolidColorBrush GetColorFromIndex(int index)
        {
            Color backgroundColor = (Color)ColorConverter.ConvertFromString(Brushes.White.ToString());
            byte red = backgroundColor.R;
            byte green = backgroundColor.G;
            byte blue = backgroundColor.B;

            red = (byte)((red + 110 * index) % byte.MaxValue);
            green = (byte)((green + 170 * index) % byte.MaxValue);
            blue = (byte)((blue + 20 * index) % byte.MaxValue);

            return new SolidColorBrush(Color.FromRgb(red, green, blue));
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Pairs a chart with its position number for the multi-chart view that UpdateSerie feeds.
        /// </summary>
        public class ChartsData
        {
            private int _chartIndex;
            private ChartViewer _chart;

            public int ChartIndex
            {
                get { return this._chartIndex; }
                set { this._chartIndex = value; }
            }

            public ChartViewer Chart
            {
                get { return this._chart; }
                set { this._chart = value; }
            }
        }
    }
}
