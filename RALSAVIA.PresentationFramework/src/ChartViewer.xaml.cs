/*
 * A WPF user control that draws charts onto canvases: grid lines, axis value labels, a background
 * rectangle and a legend column, with each serie's own drawing done by ChartSerie.DrawSerie or
 * ReSizeSerie. The Config instance is shared state: size changes copy the canvas size into it and
 * setAxisValues derives pixels per axis unit, which every drawing method then reads. Control
 * reaches the drawing code from three places: SizeChanged picks a resize or update path by chart
 * type, the ChartData change notification redraws as samples arrive, and scrolling rebuilds the
 * axis labels. Set Type and ShowSeriesFilter before data starts arriving, because several branches
 * read them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Windows.Shapes;
using Ixrano.Taldanex.LogFramework;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Ixrano.RALSAVIA.PresentationFramework
{
    public partial class ChartViewer : UserControl
    {
        // Chart configuration

        #region config
        public class Config
        {
            /// <summary>
            /// Copied from the chart canvas's actual size in ChartViewer_SizeChanged; the line and
            /// log paths may later widen Width beyond the visible column so the canvas can scroll.
            /// </summary>
            public Size ChartSize;
            /// <summary>
            /// While true, setAxisValues overwrites the x range with -10..10 and step 1; the
            /// XMinValue, XMaxValue and XResolution setters clear it.
            /// </summary>
            public bool useDefaultXaxis = true;
            public bool useDefaultYaxis = true;
            /// <summary>
            /// The y range in axis units; drawing measures y pixels downward from yScaleMax, so
            /// value v sits at (yScaleMax - v) * PixelsInStepY.
            /// </summary>
            public double yScaleMin;
            public double yScaleMax;
            /// <summary>
            /// Step used when rounding y labels to a number of decimals; setAxisValues turns zero
            /// into one.
            /// </summary>
            public double yResolution;
            public double xScaleMin;
            public double xScaleMax;
            public double xResolution;
            /// <summary>
            /// When the two recommended values differ, drawGrid draws a thicker line at each of
            /// them.
            /// </summary>
            public double yRecommendedMin;
            public double yRecommendedMax;
            /// <summary>
            /// Pixels per one axis unit, derived from canvas size and axis span; the log and line
            /// paths may reset PixelsInStepX from the column width.
            /// </summary>
            public double PixelsInStepX;
            public double PixelsInStepY;
            /// <summary>
            /// Only filled for ClusteredColumns and StackedColumns in UpdateChart, from the canvas
            /// width and the number of series.
            /// </summary>
            public double ColumnWidth;
            public double ColumnSpaceWidth;

            /// <summary>
            /// Exposed through MaximumNumberOfSamplingPoints and passed along with the rest of the
            /// config to each serie's draw and resize calls.
            /// </summary>
            public int maximumNumberOfSamplingPoints = -1;
            
            
            /// <summary>
            /// Applies the default ranges, replaces a zero resolution with one, then derives pixels
            /// per unit; for example a height of 300 and a y range of -10..10 gives 300 / 20 = 15
            /// pixels per unit.
            /// </summary>
            public void setAxisValues()
            {
                if (useDefaultXaxis)
                {
                    xScaleMin = -10;
                    xScaleMax = 10;
                    xResolution = 1;
                }
                if (useDefaultYaxis)
                {
                    yScaleMin = -10;
                    yScaleMax = 10;
                    yResolution = 1;
                }
                // A zero resolution is replaced so the width and precision calculations that
                // multiply by it do not collapse to zero.
                if (yResolution == 0)
                    yResolution = 1;
                if (xResolution == 0)
                    xResolution = 1;
                double xSpan = xScaleMax - xScaleMin;
                // An empty or inverted span falls back to dividing by 20, the same span as the
                // default -10..10 range.
                PixelsInStepX = xSpan > 0 ? ChartSize.Width / xSpan : ChartSize.Width / 20;
                double ySpan = yScaleMax - yScaleMin;
                PixelsInStepY = ySpan > 0 ? ChartSize.Height / ySpan : ChartSize.Height / 20;
            }
        }

        #endregion
        /// <summary>
        /// The drawing code branches on these values: Lines and ScrollableLog widen the canvas to
        /// the sample count, FixedSizeLog fits the column width, the two column types lay out one
        /// column per serie, and Scatter and Fault take the generic UpdateChart path with no
        /// special case.
        /// </summary>
        public enum ChartType
        {
            Lines,
            ClusteredColumns,
            StackedColumns,
            ScrollableLog,
            FixedSizeLog,
            Scatter,
            Fault
        };
        
        /// <summary>
        /// Bound as the ItemsSource of the legend items control in the constructor, so legends
        /// added through AddLegend appear there.
        /// </summary>
        public ObservableCollection<LegendData> LegendDataList
        {
            get { return legendDataList; }
        }
       

        private Brush XaxisColor = Brushes.Black;
        private Brush YaxisColor = Brushes.Black;
        /// <summary>
        /// Assigned to every serie by resetDefaultDataColorForSeries when unique colors are
        /// switched off.
        /// </summary>
        private Brush defaultDataSerieBrush = Brushes.Red;
        private Brush gridColor = Brushes.LightGray;
        private Brush backGroundColor = Brushes.White;
        /// <summary>
        /// Used both for the horizontal line at y value zero and for the two recommended-range
        /// lines drawn by drawGrid.
        /// </summary>
        private Brush yAxisZeroLineColor = Brushes.Blue;
        /// <summary>
        /// Used for the vertical grid line whose x value is exactly zero.
        /// </summary>
        private Brush xAxisZeroLineColor = Brushes.Blue;

        /// <summary>
        /// Enumerated as ChartSerie items by every drawing method; null means there is nothing to
        /// draw and the update paths return early.
        /// </summary>
        private ChartData _chartData;
        private Config config;
        private ChartType chartType;
        private bool xAxisVisible = true;
        private bool yAxisVisible = true;
        /// <summary>
        /// Placed at the top of the right canvas by DrawLegends when not null.
        /// </summary>
        private TextBlock legendTitle;
        /// <summary>
        /// Kept behind the series with z-index -1; the log paths reuse it when it already exists,
        /// while UpdateChart creates a new one on each call.
        /// </summary>
        private Rectangle backGround;
        /// <summary>
        /// Dash pattern applied to grid lines other than the zero lines.
        /// </summary>
        private DoubleCollection gridLineStyle;
        private double gridThickness = 0.5;
        /// <summary>
        /// Grid step in x axis units; the XGridSize setter ignores non-positive values.
        /// </summary>
        private double xAxisGridSize = 1;
        private double yAxisGridSize = 1;
        /// <summary>
        /// Current zoom factors; size changes set them to the ratio of new to previous size and
        /// ZoomFactor multiplies them, and drawGrid discards cached FixedSizeLog lines whenever
        /// either differs from 1.
        /// </summary>
        private double xScale = 1;
        private double yScale = 1;
        /// <summary>
        /// Label placement values set on each size change; the extents bound the pixel range in
        /// which axis labels are created.
        /// </summary>
        private Size horzontalAxisLabelOffset;
        private Size horisontalAxisLabelExtent;
        private Size verticalAxisLabelOffset;
        private Size verticalAxisLabelExtent;
        private bool showSeriesFilter;
        private bool showGridEnabled;
        private bool useUniqueDataSeriesColor;
        /// <summary>
        /// Set by scrollViewer_GotMouseCapture; while true, new data no longer scrolls a
        /// ScrollableLog chart to its right end.
        /// </summary>
        private bool isScrollMouseCaptured;
        /// <summary>
        /// Horizontal grid lines kept between redraws so a ScrollableLog continuation can stretch
        /// them and a FixedSizeLog redraw can re-add them instead of building new ones.
        /// </summary>
        private List<Line> yGridLines = new List<Line>();
        private ObservableCollection<LegendData> legendDataList = new ObservableCollection<LegendData>();
        /// <summary>
        /// Last scroll offsets from chartCanvas_ScrollChanged, reused by UpdateAxes to redraw
        /// labels for the same scroll position.
        /// </summary>
        private double vScrollOffset;
        private double hScrollOffset;
        /// <summary>
        /// Pixel position and axis value of the last vertical grid line drawn by drawGrid;
        /// UpdateScrollableLog continues the grid from there.
        /// </summary>
        private double rightMostGridXPos;
        private double rightMostGridValue;
        /// <summary>
        /// Counts change notifications from the chart data; the log chart types redraw only when it
        /// is a multiple of the serie count, and ReleaseChartData resets it.
        /// </summary>
        private long totalNumberOfNotifications;

        /// <summary>
        /// Config starts with the default axes; no pixel scale exists until the first size change
        /// calls setAxisValues.
        /// </summary>
        public ChartViewer()
        {
            InitializeComponent();
            SizeChanged += new SizeChangedEventHandler(ChartViewer_SizeChanged);
            config = new Config();
            chartCanvas.Background = backGroundColor;
            _legendItemsControl.ItemsSource = legendDataList;
        }

        
        /// <summary>
        /// Rebuilds axis value labels for the stored scroll offsets, the same way
        /// chartCanvas_ScrollChanged does for a new scroll. For hScrollOffset 150, 20 pixels per
        /// unit and grid size 1, val is 7.5 and is cut back to 7, so the first label reads
        /// xScaleMin + 7.
        /// </summary>
        public void UpdateAxes()
        {

            // FixedSizeLog and the column types keep their horizontal labels, which
            // drawHorizontalScrollValues and UpdateChart manage.
            if (Type != ChartType.FixedSizeLog && Type != ChartType.ClusteredColumns && Type != ChartType.StackedColumns)
            {
                horizontalAxisValues.Children.Clear();
            }

            verticalAxisCanvas.Children.Clear();
            double val = hScrollOffset / config.PixelsInStepX;
            // Drops the remainder so labels start on a grid multiple rather than at the exact
            // scroll position.
            val = val - (val % XGridSize);
            double startX = config.xScaleMin + val;

            double startY = config.yScaleMax;

            double res;
            double scaledXResolution;
            int precision;
            double rounded;
            TextBlock tb;
            double scaledYResolution;

            if (Type != ChartType.ClusteredColumns && Type != ChartType.StackedColumns && Type != ChartType.FixedSizeLog)
            {

                // i runs in axis units up to the canvas width; res is the matching pixel position
                // inside the viewport, and only positions within the label extent plus 20 pixels
                // get a label.
                for (double i = val; i <= config.ChartSize.Width / config.PixelsInStepX; i += xAxisGridSize)
                {
                    res = i * config.PixelsInStepX - hScrollOffset;
                    if (res >= 0 && res <= horisontalAxisLabelExtent.Width + 20)
                    {
                        // The decimal count is the number of times the resolution must be
                        // multiplied by ten to reach one; xResolution 0.05 becomes 0.5 then 5,
                        // giving two decimals.
                        precision = 0;
                        rounded = startX;
                        if (config.xResolution != 0)
                        {
                            scaledXResolution = config.xResolution;
                            while (scaledXResolution < 1)
                            {
                                scaledXResolution *= 10;
                                precision++;
                            }
                            rounded = Math.Round(startX, precision);
                        }

                        tb = new TextBlock(new Run(rounded.ToString()));
                        horizontalAxisValues.Children.Add(tb);
                        Canvas.SetLeft(tb, res);
                        // The offset's Height is zero as set in ChartViewer_SizeChanged, so labels
                        // sit at the top of the label canvas.
                        Canvas.SetTop(tb, horzontalAxisLabelOffset.Height);

                        if (XAxisValueRotation != 0)
                        {
                            tb.LayoutTransform = new RotateTransform(XAxisValueRotation);
                        }
                    }
                    startX += xAxisGridSize;
                }
            }


            // Decimal places for y labels, counted the same way: a resolution of 0.1 gives one
            // place, a resolution of one or more gives none.
            int yRes = 0;
            if (config.yResolution < 1 && config.yResolution != 0)
            {
                for (scaledYResolution = config.yResolution; scaledYResolution < 1; scaledYResolution *= 10)
                {
                    yRes++;
                }
            }

            // Labels run from yScaleMax downward one grid step at a time, each placed at its pixel
            // distance from the top minus the vertical scroll.
            for (double ii = 0; ii <= config.yScaleMax - config.yScaleMin; ii += yAxisGridSize)
            {

                res = ii * config.PixelsInStepY - vScrollOffset;
                if (res >= 0 && res <= verticalAxisLabelExtent.Height + 0)
                {
                    // The text is cut, not rounded, to two digits after the decimal separator;
                    // both '.' and ',' are checked because the current culture decides which
                    // separator ToString uses, so "3.14159" becomes "3.14".
                    string yLabelText = startY.ToString();
                    if (yLabelText.IndexOf(".") != -1)
                    {
                        if (yLabelText.IndexOf(".") < yLabelText.Length - 3)
                        {
                            yLabelText = yLabelText.Substring(0, yLabelText.IndexOf(".") + 3);
                        }
                    }
                    if (yLabelText.IndexOf(",") != -1)
                    {
                        if (yLabelText.IndexOf(",") < yLabelText.Length - 3)
                        {
                            yLabelText = yLabelText.Substring(0, yLabelText.IndexOf(",") + 3);
                        }
                    }
                    TextBlock yLabel = new TextBlock(new Run(yLabelText));
                    verticalAxisCanvas.Children.Add(yLabel);
                    Canvas.SetLeft(yLabel, 0);
                    // Raised by 8 pixels so the text lines up with its grid line rather than
                    // hanging below it.
                    Canvas.SetTop(yLabel, res - 8);
                }

                startY -= yAxisGridSize;
                // Rounding through decimal removes the drift that repeated floating-point
                // subtraction builds up, so 0.1 steps keep printing 0.3 rather than
                // 0.30000000000000004.
                startY = (double)Decimal.Round((decimal)startY, yRes);
            }

            // A line chart that is not scrolled is redrawn completely as well.
            if (Type == ChartType.Lines && (vScrollOffset == 0) && (hScrollOffset == 0))
            {
                UpdateChart();
            }
        }

        /// <summary>
        /// Handlers are attached to the save button's Click; the caller decides what a click does,
        /// for example calling Save.
        /// </summary>
        public void RegisterSaveButtonClickedEventHandler(RoutedEventHandler handler)
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Registered ClickEventHandler for ChartView SaveButton");
            _saveChartButton.Click += handler;
        }
        
        public void UnRegisterSaveButtonClickedEventHandler(RoutedEventHandler handler)
        {
            _saveChartButton.Click -= handler;
        }
        
        public string SaveButtonContent
        {
            set
            {
                _saveChartButton.Content = value;
            }
        }

        /// <summary>
        /// Save reads and restores this while capturing, so the button does not show in saved
        /// images.
        /// </summary>
        public System.Windows.Visibility SaveButtonVisibility
        {
            get
            {
                return _saveChartButton.Visibility;
            }
            set
            {
                _saveChartButton.Visibility = value;
            }
        }
        
        #region properties

        /// <summary>
        /// Setting the type only changes scroll bar visibility and redraws nothing; Scatter and
        /// Fault leave the scroll bars as they were.
        /// </summary>
        public ChartType Type
        {
            get
            {
                return chartType;
            }
            set
            {
                chartType = value;
                switch (chartType)
                {
                    case ChartType.Lines:
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        break;

                    case ChartType.ScrollableLog:
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        break;

                    case ChartType.FixedSizeLog:
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                        break;

                    case ChartType.ClusteredColumns:
                    case ChartType.StackedColumns:
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing unless data with at least one serie is attached; otherwise it releases the
        /// data, detaches the change handler, resets the notification count and empties every
        /// drawing canvas.
        /// </summary>
        public void ReleaseChartData()
        {
            if (_chartData != null && _chartData.Count > 0)
            {
                _chartData.ReleaseChartData();
                // Removing a new delegate works because delegates for the same instance and method
                // compare equal.
                _chartData.ChartViewCollectionChanged -= new NotifyCollectionChangedEventHandler(_chartData_ChartViewCollectionChanged);
                _chartData = null;
                totalNumberOfNotifications = 0;
                chartCanvas.Children.Clear();
                horizontalAxisValues.Children.Clear();
                verticalAxisCanvas.Children.Clear();
                rightCanvas.Children.Clear();
                GC.Collect();
            }
            
        }
        #endregion

        /// <summary>
        /// Returns false for an empty path or an unsupported format; exceptions from the file write
        /// are not caught here and reach the caller.
        /// </summary>
        public bool Save(string filePath, ImageFormat format)
        {
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Save() FilePath: " + filePath);
            LogHandlerFactory.CommonLogHandler.WriteInfoLogEvent("Save() Format: " + format.ToString());

            if (String.IsNullOrEmpty(filePath))
            {
                return false;
            }
            RenderTargetBitmap bmp = null;
            if (ChartType.ScrollableLog == Type)
            {
                // A ScrollableLog chart can be wider than the view, so the canvases are rendered
                // child by child at the canvas size; the extra 15 rows take in text drawn at the
                // canvas's bottom edge, such as drawGrid's time labels.
                bmp = new RenderTargetBitmap((int)this.chartCanvas.ActualWidth, (int)this.chartCanvas.ActualHeight + 15, 96, 96, PixelFormats.Pbgra32);
                Render(bmp);
            }
            else
            {
                // Other chart types render the whole chart view, with the save button hidden
                // during the capture and then restored to its previous visibility.
                Visibility temp = _saveChartButton.Visibility;
                _saveChartButton.Visibility = System.Windows.Visibility.Hidden;

                bmp = new RenderTargetBitmap((int)this.chartView.ActualWidth, (int)this.chartView.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                bmp.Render(chartView);

                _saveChartButton.Visibility = temp;
            }

            // Freezing makes the bitmap read-only before it is wrapped in a frame for encoding.
            if (bmp.CanFreeze)
                bmp.Freeze();

            BitmapFrame frame = BitmapFrame.Create(bmp);

            if (format == ImageFormat.Png)
            {
                //Save as PNG
                return SaveBitmap(filePath, frame, new PngBitmapEncoder());               
            }
            else if (format == ImageFormat.Jpg)
            {
                //Save as Jpeg
                return SaveBitmap(filePath, frame, new JpegBitmapEncoder());
            }
            else if (format == ImageFormat.Gif)
            {
                //Save as Gif
                return SaveBitmap(filePath, frame, new GifBitmapEncoder());
            }
            return false;
        }

        /// <summary>
        /// Renders the chart canvas, right canvas and vertical axis canvas children one by one into
        /// the bitmap, skipping ellipses and, for column charts, text blocks. Text blocks are
        /// lifted to z-index 100 for the capture and all set to -10 afterwards, the z-index
        /// drawGrid gives its time labels.
        /// </summary>
        private void Render(RenderTargetBitmap bmp)
        {
            //Render chart canvas
            foreach (Visual v in chartCanvas.Children)
            {
                TextBlock tb = v as TextBlock;
                if (tb != null)
                {
                    if ((chartType == ChartType.ClusteredColumns) || (chartType == ChartType.StackedColumns))
                    {
                        continue;
                    }
                    Panel.SetZIndex(tb, 100);
                }
                else if (v is Ellipse)
                {
                    continue;
                }
                bmp.Render(v);
            }

            //Render right canvas
            foreach (Visual v in rightCanvas.Children)
            {
                bmp.Render(v);
            }

            //Render vertical axis canvas
            foreach (Visual v in verticalAxisCanvas.Children)
            {
                bmp.Render(v);
            }

            foreach (Visual v in chartCanvas.Children)
            {
                TextBlock tb = v as TextBlock;
                if (tb != null)
                {
                    Panel.SetZIndex(tb, -10);
                }
            }
            return;
        }

        /// <summary>
        /// FileMode.Create replaces an existing file; the result is true whenever the write
        /// completes without throwing.
        /// </summary>
        private bool SaveBitmap(string filePath, BitmapFrame frame, BitmapEncoder encoder)
        {
            encoder.Frames.Add(frame);
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(stream);
                stream.Flush();
                stream.Close();
            }
            return true;
        }

        /// <summary>
        /// Zoom is cumulative: each value multiplies the current factors, and if either result
        /// would drop below 1 both reset to 1, so the chart never shrinks below its natural size.
        /// Values 2 then 2 give a factor of 4; a value of 0.5 from 1 gives 1.
        /// </summary>
        public double ZoomFactor
        {
            set
            {
                if ((xScale * value < 1) || (yScale * value < 1))
                {
                    xScale = 1;
                    yScale = 1;
                }
                else
                {
                    xScale *= value;
                    yScale *= value;
                }

                // A layout transform is used so the scroll viewer measures the scaled size and can
                // scroll to the zoomed area.
                chartCanvas.LayoutTransform = new ScaleTransform(xScale, yScale);
            }
        }

        /// <summary>
        /// Size-change path for FixedSizeLog: colors are refreshed even for other types, then the
        /// canvas is cleared, the background and grid are rebuilt and each serie is resized rather
        /// than redrawn.
        /// </summary>
        private void ReSizeFixedSizeLog()
        {
            if (this.ChartData == null)
            {
                return;
            }

            if (useUniqueDataSeriesColor)
            {
                setUniqueDataColorForSeries();
            }

            if (this.Type != ChartType.FixedSizeLog)
            {
                return;
            }

            chartCanvas.Children.Clear();

            // If the configured width times the resolution exceeds the canvas, the canvas is
            // stretched to that width; otherwise the chart fits the column and pixels per unit are
            // recomputed, so a 500-pixel column over 0..100 gives 5 pixels per unit.
            if (config.ChartSize.Width * config.xResolution > chartCanvas.ActualWidth)
            {
                chartCanvas.Width = config.ChartSize.Width;
            }
            else
            {
                config.ChartSize.Width = chartColumn.ActualWidth;
                horisontalAxisLabelExtent.Width = chartColumn.ActualWidth;
                double wPixels = chartColumn.ActualWidth / (config.xScaleMax - config.xScaleMin);
                config.PixelsInStepX = wPixels;
            }

            if (backGround == null)
            {
                backGround = new Rectangle();
                chartCanvas.Children.Add(backGround);
                Canvas.SetLeft(backGround, 0);
                Canvas.SetTop(backGround, 0);
                Panel.SetZIndex(backGround, -1);
            }
            backGround.Height = config.ChartSize.Height;
            backGround.Width = config.ChartSize.Width;
            backGround.Fill = ChartBackgroundColor;

            if (showGridEnabled)
            {
                int numberOfSamples = GetSeriesNumberOfSamples();
                double xEnd = config.xScaleMin + numberOfSamples;
                // The negative start aligns the grid with the newest sample on the right. With 37
                // samples, 5 pixels per unit and grid size 10 the start is -(185 % 50) = -35, so
                // lines fall at 15, 65, 115 and so on, and with xScaleMin 0 the first label there
                // reads 30.
                double xStartPos = -((numberOfSamples * config.PixelsInStepX)
                    % (this.XGridSize * config.PixelsInStepX));
                
                drawGrid(xStartPos, xEnd);
                drawHorizontalScrollValues(xStartPos, xEnd);
            }
            ReSizeSeries();
        }

        /// <summary>
        /// Size-change path for ScrollableLog: like the fixed-size path, but the canvas grows with
        /// the sample count and the grid is drawn from the left edge.
        /// </summary>
        private void ReSizeScrollableLog()
        {
            if (this.ChartData == null)
            {
                return;
            }
            if (useUniqueDataSeriesColor)
            {
                setUniqueDataColorForSeries();
            }

            if (this.Type != ChartType.ScrollableLog)
            {
                return;
            }

            chartCanvas.Children.Clear();

            if ((config.ChartSize.Width * config.xResolution) > chartCanvas.ActualWidth)
            {
                chartCanvas.Width = config.ChartSize.Width;
            }
            else
            {
                int numberOfSamples = GetSeriesNumberOfSamples();

                config.ChartSize.Width = chartColumn.ActualWidth;
                horisontalAxisLabelExtent.Width = chartColumn.ActualWidth;
                double wPixels = chartColumn.ActualWidth / (config.xScaleMax - config.xScaleMin);

                // Extra width needed for all samples; 200 samples at 4 pixels per unit and
                // resolution 0.5 add 400 pixels to the column width.
                double csw = numberOfSamples * wPixels * config.xResolution;
                if (csw > 0)
                {
                    config.ChartSize.Width = chartColumn.ActualWidth + csw;
                    chartCanvas.Width = config.ChartSize.Width;
                }
                config.PixelsInStepX = wPixels;
            }

            if (backGround == null)
            {
                backGround = new Rectangle();
                chartCanvas.Children.Add(backGround);
                Canvas.SetLeft(backGround, 0);
                Canvas.SetTop(backGround, 0);
                Panel.SetZIndex(backGround, -1);
            }
            backGround.Height = config.ChartSize.Height;
            backGround.Width = config.ChartSize.Width;
            backGround.Fill = ChartBackgroundColor;

            if (showGridEnabled)
            {
                drawGrid(0, config.xScaleMin);
            }

            ReSizeSeries();
          
        }

        /// <summary>
        /// Data-driven counterpart of ReSizeFixedSizeLog: it leaves series colors alone and ends
        /// with DrawSeries instead of resizing.
        /// </summary>
        private void UpdateFixedSizeLog()
        {
            if (this.ChartData == null)
            {
                return;
            }

            if (this.Type != ChartType.FixedSizeLog)
            {
                return;
            }

            chartCanvas.Children.Clear();

            if (config.ChartSize.Width * config.xResolution > chartCanvas.ActualWidth)
            {
                chartCanvas.Width = config.ChartSize.Width;
            }
            else
            {
                config.ChartSize.Width = chartColumn.ActualWidth;
                horisontalAxisLabelExtent.Width = chartColumn.ActualWidth;
                double wPixels = chartColumn.ActualWidth / (config.xScaleMax - config.xScaleMin);

                config.PixelsInStepX = wPixels;
            }

            if (backGround == null)
            {
                backGround = new Rectangle();
                chartCanvas.Children.Add(backGround);
                Canvas.SetLeft(backGround, 0);
                Canvas.SetTop(backGround, 0);
                Panel.SetZIndex(backGround, -1);
            }
            backGround.Height = config.ChartSize.Height;
            backGround.Width = config.ChartSize.Width;
            backGround.Fill = ChartBackgroundColor;

            if (showGridEnabled)
            {
                int numberOfSamples = GetSeriesNumberOfSamples();
                double xEnd = config.xScaleMin + numberOfSamples;
                double xStartPos = -((numberOfSamples * config.PixelsInStepX)
                    % (this.XGridSize * config.PixelsInStepX));

                drawGrid(xStartPos, xEnd);
                drawHorizontalScrollValues(xStartPos, xEnd);
            }

            DrawSeries();
        }

        /// <summary>
        /// Data-driven path for ScrollableLog. The canvas is not cleared, so the grid continues to
        /// the right of the last line drawn; any exception is shown in a message box rather than
        /// propagated.
        /// </summary>
        private void UpdateScrollableLog()
        {
            try
            {
                if (this.ChartData == null)
                {
                    return;
                }

                if (this.Type != ChartType.ScrollableLog)
                {
                    return;
                }

                if ((config.ChartSize.Width * config.xResolution) > chartCanvas.ActualWidth)
                {
                    chartCanvas.Width = config.ChartSize.Width;
                }
                else
                {
                    int numberOfSamples = GetSeriesNumberOfSamples();

                    config.ChartSize.Width = chartColumn.ActualWidth;
                    horisontalAxisLabelExtent.Width = chartColumn.ActualWidth;
                    double wPixels = chartColumn.ActualWidth / (config.xScaleMax - config.xScaleMin);

                    double csw = numberOfSamples * wPixels * config.xResolution;
                    if (csw > 0)
                    {
                        config.ChartSize.Width = chartColumn.ActualWidth + csw;
                        chartCanvas.Width = config.ChartSize.Width;
                    }
                    config.PixelsInStepX = wPixels;
                }

                if (backGround == null)
                {
                    backGround = new Rectangle();
                    chartCanvas.Children.Add(backGround);
                    Canvas.SetLeft(backGround, 0);
                    Canvas.SetTop(backGround, 0);
                    Panel.SetZIndex(backGround, -1);
                }
                backGround.Height = config.ChartSize.Height;
                backGround.Width = config.ChartSize.Width;
                backGround.Fill = ChartBackgroundColor;

                if (showGridEnabled)
                {
                    // With a previous grid the next line goes one step to the right of it, for
                    // example at 320 when the last line was at 300 with grid size 1 and 20 pixels
                    // per unit; without one it starts at the left edge.
                    double xEnd = (rightMostGridXPos > 0) ? rightMostGridValue : config.xScaleMin;
                    double xStartPos = (rightMostGridXPos > 0) ? rightMostGridXPos + xAxisGridSize * config.PixelsInStepX : 0;
                    drawGrid(xStartPos, xEnd);
                }

                DrawSeries();
            }
            catch (Exception e)
            {
                MessageBox.Show("UpdateScrollableLog Error : " + e.Message);
            }
        }
                
        /// <summary>
        /// General redraw used by Lines, the column types and any type without its own path: clears
        /// the canvas, fixes widths or column layout, rebuilds background and grid, then draws
        /// series and legends.
        /// </summary>
        private void UpdateChart()
        {

            if (this.ChartData == null)
            {
                return;
            }

            chartCanvas.Children.Clear();

            if (useUniqueDataSeriesColor)
            {
                setUniqueDataColorForSeries();
            }

            if (Type != ChartType.ClusteredColumns && Type != ChartType.StackedColumns)
            {
                if (config.ChartSize.Width * config.xResolution > chartCanvas.ActualWidth)
                {
                    chartCanvas.Width = config.ChartSize.Width;
                }
                else
                {
                    int numberOfSamples = GetSeriesNumberOfSamples();

                    config.ChartSize.Width = chartColumn.ActualWidth;
                    horisontalAxisLabelExtent.Width = chartColumn.ActualWidth;
                    double wPixels = chartColumn.ActualWidth / (config.xScaleMax - config.xScaleMin);
                    
                    double csw = numberOfSamples * wPixels * config.xResolution;
                    if (Type == ChartType.Lines)
                    {
                        // A line chart widens its canvas to the full sample width only when that
                        // is larger than the canvas or the column.
                        if (chartCanvas.ActualWidth < csw || chartColumn.ActualWidth < csw)
                        {
                            chartCanvas.Width = csw;
                            config.ChartSize.Width = csw;
                        }
                    }
                    if (Type == ChartType.ScrollableLog)
                    {
                        if (csw > 0)
                        {
                            config.ChartSize.Width = chartColumn.ActualWidth + csw;
                            chartCanvas.Width = config.ChartSize.Width;
                        }
                    }
                    config.PixelsInStepX = wPixels;
                }
            }
            else
            {
                if (this.ChartData.Count > 0)
                {
                    // Columns share 80% of the width and the remaining 20% is split into one more
                    // gap than there are series; 500 pixels and 4 series give 100-pixel columns
                    // and 20-pixel gaps, starting at 20, 140, 260 and 380.
                    config.ColumnWidth = (config.ChartSize.Width * 0.8) / (this.ChartData.Count);
                    config.ColumnSpaceWidth = (config.ChartSize.Width - (config.ChartSize.Width * 0.8))
                        / (this.ChartData.Count + 1);
                }
                horizontalAxisValues.Children.Clear();

                bool rotateText = false;
                IEnumerator<ChartSerie> i = this.ChartData.GetEnumerator();
                while (i.MoveNext())
                {
                    // One legend text longer than 10 characters tilts every column label by an
                    // extra -20 degrees.
                    if (i.Current.SerieLegendText.Length > 10)
                    {
                        rotateText = true;
                    }
                }

                double index = 0;
                double pos = config.ColumnSpaceWidth;
                i = this.ChartData.GetEnumerator();
                while (i.MoveNext())
                {
                    pos = config.ColumnSpaceWidth + index * (config.ColumnWidth + config.ColumnSpaceWidth);
                    ChartSerie serie = i.Current;
                    // Each serie records where its column starts so its own drawing can place it.
                    serie.StapleXOffset = pos;
                    TextBlock tb = new TextBlock();
                    tb.TextAlignment = TextAlignment.Center;
                    tb.TextWrapping = TextWrapping.Wrap;
                    tb.Width = config.ColumnWidth + config.ColumnSpaceWidth;
                    tb.Text = serie.SerieLegendText;
                    horizontalAxisValues.Children.Add(tb);
                    // Each label spans a column plus one gap and is shifted left by half a gap to
                    // center it under its column.
                    Canvas.SetLeft(tb, pos - (config.ColumnSpaceWidth / 2));

                    if (rotateText)
                    {
                        tb.LayoutTransform = new RotateTransform(XAxisValueRotation - 20);
                    }
                    else
                    {
                        tb.LayoutTransform = new RotateTransform(XAxisValueRotation);
                    }
                    Canvas.SetTop(tb, 10);

                    index++;
                }
            }

            // A new background rectangle goes in on every call because the canvas was cleared
            // above.
            backGround = new Rectangle();
            chartCanvas.Children.Add(backGround);
            
            Canvas.SetLeft(backGround, 0);
            Canvas.SetTop(backGround, 0);
            Panel.SetZIndex(backGround, -1);
            backGround.Height = config.ChartSize.Height;
            backGround.Width = config.ChartSize.Width;
            backGround.Fill = ChartBackgroundColor;

            if (showGridEnabled)
            {
                drawGrid(0, config.xScaleMin);
            }

            DrawSeries();
            DrawLegends();

        }

        /// <summary>
        /// The four margin properties read and write the sizes of the grid's outer columns and rows
        /// around the chart.
        /// </summary>
        public GridLength LeftMargin
        {
            get
            {
                return this.leftColumn.Width;
            }
            set
            {
                leftColumn.Width = value;
            }
        }

        public GridLength RightMargin
        {
            get
            {
                return this.rightColumn.Width;
            }
            set
            {
                rightColumn.Width = value;
            }
        }

        public GridLength TopMargin
        {
            get
            {
                return this.headerRow.Height;
            }
            set
            {
                headerRow.Height = value;
            }
        }
     
        public GridLength BottomMargin
        {
            get
            {
                return this.bottomRow.Height;
            }
            set
            {
                bottomRow.Height = value;
            } 
        }
     
        #region series

        /// <summary>
        /// Setting data subscribes to its change notifications, which drive all later redraws;
        /// nothing is drawn immediately, and ReleaseChartData removes the subscription.
        /// </summary>
        public ChartData ChartData
        {
            get
            {
                return _chartData;
            }
            set
            {
                _chartData = value;
                _chartData.ChartViewCollectionChanged += new NotifyCollectionChangedEventHandler(_chartData_ChartViewCollectionChanged);
            }
        }

        #endregion

        #region legends
        
        public TextBlock LegendTitle
        {
            get
            {
                return legendTitle;
            }

            set
            {
                legendTitle = value;
            }
        }
                        
        /// <summary>
        /// Switches the right-hand area to the legend items panel; a legend already in the list is
        /// not added again.
        /// </summary>
        public void AddLegend(LegendData legendData)
        {
            showCanvas(false);
            if (!legendDataList.Contains(legendData))
            {
                legendDataList.Add(legendData);
            }
        }

        /// <summary>
        /// Shows either the right canvas, where DrawLegends draws, or the panel bound to
        /// LegendDataList, never both.
        /// </summary>
        private void showCanvas(bool show)
        {
            if (show)
            {
                this.RightCanvasScrollViewer.Visibility = Visibility.Visible;
                this.rightScrollPanel.Visibility = Visibility.Hidden;
            }
            else
            {
                this.RightCanvasScrollViewer.Visibility = Visibility.Hidden;
                this.rightScrollPanel.Visibility = Visibility.Visible;
            }
        }

        #endregion


        #region axis

        public double HeaderTitleFontSize
        {
            get
            {
                return headerCanvas.FontSize;
            }
            set
            {
                headerCanvas.FontSize = value;
            }
        }

        public string HeaderTitleText
        {
            
            set
            {
                headerCanvas.Text = value;
            }
        }

        public int MaximumNumberOfSamplingPoints
        {
            get
            {
                return config.maximumNumberOfSamplingPoints;
            }
            set
            {
                config.maximumNumberOfSamplingPoints = value;
            }
        }

        /// <summary>
        /// Non-positive values are ignored because the label and grid loops advance by this step
        /// and would not finish with zero or a negative step.
        /// </summary>
        public double XGridSize
        {
            get
            {
                return xAxisGridSize;
            }
            set
            {
                if (value > 0)
                {
                    xAxisGridSize = value;
                }
            }
        }

        public double YGridSize
        {
            get
            {
                return yAxisGridSize;
            }
            set
            {
                if (value > 0)
                {
                    yAxisGridSize = value;
                }
            }
        }

        public Brush GridColor
        {
            get
            {
                return gridColor;
            }
            set
            {
                gridColor = value;
            }
        }

        public DoubleCollection GridLineStyle
        {
            get
            {
                return gridLineStyle;
            }
            set
            {
                gridLineStyle = value;
            }
        }
        
        /// <summary>
        /// Controls the vertical grid lines drawn by drawGrid; the line at x value zero is drawn
        /// either way.
        /// </summary>
        public bool XAxisLinesVisible
        {
            set
            {
                xAxisVisible = value;
            }
        }
        
        /// <summary>
        /// Controls the horizontal grid lines; the zero line is drawn either way.
        /// </summary>
        public bool YAxisLinesVisible
        {
            set
            {
                yAxisVisible = value;
            }
        }
        
        public Brush XAxisZeroLineColor
        {
            get
            {
                return xAxisZeroLineColor;
            }
            set
            {
                xAxisZeroLineColor = value;
            }
        }        

        public Brush YAxisZeroLineColor
        {
            get
            {
                return yAxisZeroLineColor;
            }
            set
            {
                yAxisZeroLineColor = value;
            }
        }

        public Visibility YAxisLabelVisible
        {
            get
            {
                return verticalAxisValues.Visibility;
            }
            set
            {
                verticalAxisValues.Visibility = value;
            }
        }

        /// <summary>
        /// Setting either x bound switches off the default axis and recomputes pixels per unit, but
        /// does not redraw the chart.
        /// </summary>
        public double XMinValue
        {
            get
            {
                return config.xScaleMin;
            }
            set
            {
                config.xScaleMin = value;
                config.useDefaultXaxis = false;
                config.setAxisValues();
            }
        }

        public double XMaxValue
        {
            get
            {
                return config.xScaleMax;
            }
            set
            {
                config.xScaleMax = value;
                config.useDefaultXaxis = false;
                config.setAxisValues();
            }
        }

        /// <summary>
        /// Unlike the bounds, setting the resolution does not recompute pixels per unit until
        /// setAxisValues runs again.
        /// </summary>
        public double XResolution
        {
            get
            {
                return config.xResolution;
            }
            set
            {
                config.xResolution = value;
                config.useDefaultXaxis = false;
            }
        }

        public double XAxisTitleRotation
        {
            set
            {
                bottomCanvas.LayoutTransform = new RotateTransform(value);
            }
        }

        public double XAxisValueRotation {get; set;}
        
        public double XAxisTitleFontSize
        {
            
            set
            {
                bottomCanvas.FontSize = value;
            }
        }

        /// <summary>
        /// An empty or null title hides the title area.
        /// </summary>
        public string XAxisTitleText
        {            
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    bottomCanvas.Visibility = Visibility.Visible;
                }
                else
                {
                    bottomCanvas.Visibility = Visibility.Hidden;
                }
                bottomCanvas.Text = value;
            }
        }

        public double YMinValue
        {
            get
            {
                return config.yScaleMin;
            }
            set
            {
                config.yScaleMin = value;
                config.useDefaultYaxis = false;
                config.setAxisValues();
            }
        }

        public double YMaxValue
        {
            get
            {
                return config.yScaleMax;
            }
            set
            {
                config.yScaleMax = value;
                config.useDefaultYaxis = false;
                config.setAxisValues();
            }
        }

        /// <summary>
        /// Read by drawGrid when it builds the horizontal lines, so the new value shows on the next
        /// grid rebuild.
        /// </summary>
        public double YRecommendedMin
        {
            get
            {
                return config.yRecommendedMin;
            }
            set
            {
                config.yRecommendedMin = value;
            }
        }
        
        public double YRecommendedMax
        {
            get
            {
                return config.yRecommendedMax;
            }
            set
            {
                config.yRecommendedMax = value;
            }
        }
        
        public double YResolution
        {
            get
            {
                return config.yResolution;
            }
            set
            {
                config.yResolution = value;
                config.useDefaultYaxis = false;
            }
        }

        public double YAxisTitleRotation
        {
            set
            {
                verticalAxisValues.LayoutTransform = new RotateTransform(value);
            }
        }

        public double YAxisTitleFontSize
        {
            
            set
            {
                verticalAxisValues.FontSize = value;
            }
        }

        public string YAxisTitleText
        {
            get
            {
                return verticalAxisValues.Text;
            }

            set
            {
                verticalAxisValues.Text = value;
            }
        }
        #endregion

        #region general
        
        /// <summary>
        /// With data present, true assigns a distinct color to each serie; any other case resets
        /// attached series to the default brush.
        /// </summary>
        public bool UniqueDataColorForSeries
        {
            get
            {
                return useUniqueDataSeriesColor;
            }
            set
            {
                useUniqueDataSeriesColor = value;

                if (value && this.ChartData != null)
                {
                    setUniqueDataColorForSeries();
                }
                else
                {
                    resetDefaultDataColorForSeries();
                }
            }
        }
        /// <summary>
        /// When set, DrawLegends shows a color swatch for each serie even without unique colors.
        /// </summary>
        public bool ShowAllGraphs { get; set; }
        
        public bool ShowGrid
        {
            get
            {
                return showGridEnabled;
            }
            set
            {
                showGridEnabled = value;
            }
        }
        
        /// <summary>
        /// Ignored while the type is a column chart, so the type should be set before this flag.
        /// </summary>
        public bool ShowSeriesFilter
        {
            get
            {
                return showSeriesFilter;
            }
            set
            {
                if ((Type != ChartType.ClusteredColumns) && (Type != ChartType.StackedColumns))
                {
                    showSeriesFilter = value;
                }
            }
        }
        /// <summary>
        /// Also the base from which setUniqueDataColorForSeries derives serie colors and the fill
        /// of the background rectangle.
        /// </summary>
        public Brush ChartBackgroundColor
        {
            get 
            {
                return this.backGroundColor;
            }
            set
            {
                backGroundColor = value;
                chartCanvas.Background = value;
            }
        }
        
        #endregion


        public double GridThickness
        {
            get
            {
                return gridThickness;
            }

            set
            {
                gridThickness = value;
            }
        }

        public Canvas RightCanvas
        {
            get
            {
                return rightCanvas;
            }
        }


        #region events

        /// <summary>
        /// Skips the zero-size event, refreshes the config from the canvas, rebuilds the label
        /// extents and dispatches to the path for the current type.
        /// </summary>
        private void ChartViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height == 0 && e.NewSize.Width == 0)
            {
                return;
            }

            config.ChartSize.Height = chartCanvas.ActualHeight;
            config.ChartSize.Width = chartCanvas.ActualWidth;
            // Unless bounds were set through the axis properties, this resets both axes to
            // -10..10.
            config.setAxisValues();

            horzontalAxisLabelOffset = new Size(verticalAxisValues.ActualWidth + verticalAxisCanvas.ActualWidth, 0);
            horisontalAxisLabelExtent = new Size(config.ChartSize.Width, 50);
            verticalAxisLabelOffset = new Size(verticalAxisValues.ActualWidth, 0);
            verticalAxisLabelExtent = new Size(0, config.ChartSize.Height);

            // The scale is the ratio of new to previous size, so growing from 400 to 600 pixels
            // gives 1.5; with no previous size it is 1.
            double width = e.PreviousSize.Width > 0 ? e.PreviousSize.Width : e.NewSize.Width;
            double height = e.PreviousSize.Height > 0 ? e.PreviousSize.Height : e.NewSize.Height;
            xScale = e.NewSize.Width / width;
            yScale = e.NewSize.Height / height;

            if (Type == ChartType.ScrollableLog)
            {
                ReSizeScrollableLog();
            }
            else if (Type == ChartType.FixedSizeLog)
            {
                ReSizeFixedSizeLog();
            }
            else
            {
                UpdateChart();
            }
        }
        
        /// <summary>
        /// Handles scrolling: records the offsets that UpdateAxes reuses, then rebuilds the axis
        /// labels for the visible range in the same way.
        /// </summary>
        private void chartCanvas_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (Type != ChartType.FixedSizeLog && Type != ChartType.ClusteredColumns && Type != ChartType.StackedColumns)
            {
                horizontalAxisValues.Children.Clear();
            }
            
            verticalAxisCanvas.Children.Clear();
            double val = e.HorizontalOffset / config.PixelsInStepX;
            vScrollOffset = e.VerticalOffset;
            hScrollOffset = e.HorizontalOffset;
            val = val - (val % XGridSize);
            double startX = config.xScaleMin + val;

            double startY = config.yScaleMax;

            double res;
            int precision;
            double rounded;
            TextBlock tb;
            double scaledYResolution;
            if (Type != ChartType.ClusteredColumns && Type != ChartType.StackedColumns && Type != ChartType.FixedSizeLog)
            {

                for (double i = val; i <= config.ChartSize.Width / config.PixelsInStepX; i += xAxisGridSize)
                {
                    res = i * config.PixelsInStepX - hScrollOffset;
                    if (res >= 0 && res <= horisontalAxisLabelExtent.Width + 20)
                    {
                        precision = 0;
                        rounded = startX;
                        if (config.xResolution != 0)
                        {
                            double scaledXResolution = config.xResolution;
                            while (scaledXResolution < 1)
                            {
                                scaledXResolution *= 10;
                                precision++;
                            }
                            rounded = Math.Round(startX, precision);
                        }

                        tb = new TextBlock(new Run(rounded.ToString()));
                        horizontalAxisValues.Children.Add(tb);
                        Canvas.SetLeft(tb, res);
                        Canvas.SetTop(tb, horzontalAxisLabelOffset.Height);

                        if (XAxisValueRotation != 0)
                        {
                            tb.LayoutTransform = new RotateTransform(XAxisValueRotation);
                        }
                    }
                    startX += xAxisGridSize;
                }
            }


            int yRes = 0;
            if (config.yResolution < 1 && config.yResolution !=0)
            {
                for (scaledYResolution = config.yResolution; scaledYResolution < 1; scaledYResolution *= 10)
                {
                    yRes++;
                }
            }
            for (double i = 0; i <= config.yScaleMax - config.yScaleMin; i += yAxisGridSize)
            {

                res = i * config.PixelsInStepY - vScrollOffset;
                if (res >= 0 && res <= verticalAxisLabelExtent.Height + 0)
                {
                    string yLabelText = startY.ToString();
                    if (yLabelText.IndexOf(".") != -1)
                    {
                        if (yLabelText.IndexOf(".") < (yLabelText.Length - 3))
                        {
                            yLabelText = yLabelText.Substring(0, yLabelText.IndexOf(".") + 3);
                        }
                    }
                    if (yLabelText.IndexOf(",") != -1)
                    {
                        if (yLabelText.IndexOf(",") < (yLabelText.Length - 3))
                        {
                            yLabelText = yLabelText.Substring(0, yLabelText.IndexOf(",")+3);
                        }
                    }
                    TextBlock yLabel = new TextBlock(new Run(yLabelText));
                    verticalAxisCanvas.Children.Add(yLabel);
                    Canvas.SetLeft(yLabel, 0);
                    Canvas.SetTop(yLabel, res - 8);
                }
                startY -= yAxisGridSize;
                startY = (double)Decimal.Round((decimal)startY, yRes);
            }

            if (Type == ChartType.Lines && (vScrollOffset == 0) && (hScrollOffset == 0))
            {
                UpdateChart();
            }
        }

        /// <summary>
        /// A first new item whose text is "Data" redraws the legends. Log charts redraw only on
        /// every multiple of the serie count, so with 3 series the 3rd, 6th and later notifications
        /// trigger it; other types redraw on each notification.
        /// </summary>
        private void _chartData_ChartViewCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.NewItems != null && e.NewItems[0] != null && e.NewItems[0].ToString() == "Data")
                {
                    DrawLegends();
                }

                totalNumberOfNotifications++;
                ChartData theData = sender as ChartData;
                if (this.Type == ChartType.FixedSizeLog && theData != null)
                {
                    int numberOfSeries = theData.Count;
                    //trigger only if last serie
                    if (totalNumberOfNotifications % numberOfSeries == 0)
                    {
                        this.UpdateFixedSizeLog();
                    }
                }
                else if (this.Type == ChartType.ScrollableLog && theData != null)
                {
                    int numberOfSeries = theData.Count;
                    //trigger only if last serie
                    if (totalNumberOfNotifications % numberOfSeries == 0)
                    {
                        this.UpdateScrollableLog();
                    }
                }
                else
                {
                    this.UpdateChart();
                }

                // Keeps a scrolling log on its newest data unless the user is holding the scroll
                // bar.
                if (this.Type == ChartType.ScrollableLog && !isScrollMouseCaptured)
                {
                    scrollViewer.ScrollToRightEnd();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message);
            }
        }
        #endregion

        
        #region painting 

        /// <summary>
        /// Derives each serie's color from the background by adding fixed offsets modulo 255 per
        /// serie. On a white background the first serie gets (110, 170, 20) and the second (220,
        /// 85, 40). The background brush's text form is parsed back as a color, and the legends are
        /// redrawn with the new swatches.
        /// </summary>
        private void setUniqueDataColorForSeries()
        {
            Brush bg = ChartBackgroundColor;
            IEnumerator<ChartSerie> en = this.ChartData.GetEnumerator();
            Color current = (Color)ColorConverter.ConvertFromString(bg.ToString());
            byte r = current.R; byte g = current.G; byte b = current.B;
            int numberOfSeries = this.ChartData.Count;
            for (int i = 0; i < numberOfSeries; i++)
            {
                if (!en.MoveNext())
                {
                    break;
                }
                ChartSerie current2 = en.Current;
                r = (byte)((r + 110) % 255);
                g = (byte)((g + 170) % 255);
                b = (byte)((b + 20) % 255);
                SolidColorBrush newBrush = new SolidColorBrush(Color.FromRgb(r, g, b));
                current2.SerieFirstColor = newBrush;
            }
            DrawLegends();
        }

        /// <summary>
        /// Gives every serie the default brush; the enumeration stops early if it yields fewer
        /// items than Count.
        /// </summary>
        private void resetDefaultDataColorForSeries()
        {
            if(this.ChartData !=null )
            {
                if (this.ChartData != null && this.ChartData.GetEnumerator() != null)
                {
                    IEnumerator<ChartSerie> en = this.ChartData.GetEnumerator();
                    int numberOfSeries = this.ChartData.Count;

                    for (int i = 0; i < numberOfSeries; i++)
                    {
                        if (!en.MoveNext())
                        {
                            break;
                        }
                        ChartSerie current2 = en.Current;
                        current2.SerieFirstColor = defaultDataSerieBrush;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Skipped before the first size change; otherwise each serie adapts its drawing to the new
        /// config.
        /// </summary>
        private void ReSizeSeries()
        {
            if (config.ChartSize.Width == 0 && config.ChartSize.Height == 0)
            {
                return;
            }

            IEnumerator<ChartSerie> i = this.ChartData.GetEnumerator();
            while (i.MoveNext())
            {
                ChartSerie serie = i.Current;
                serie.ReSizeSerie(chartCanvas, config);
            }
        }

        /// <summary>
        /// Each serie draws itself onto the chart canvas with the current config; any exception is
        /// shown in a message box.
        /// </summary>
        private void DrawSeries()
        {
            try
            {
                if (config.ChartSize.Width == 0 && config.ChartSize.Height == 0)
                {
                    return;
                }
                IEnumerator<ChartSerie> i = this.ChartData.GetEnumerator();
                while (i.MoveNext())
                {
                    ChartSerie serie = i.Current;

                    serie.DrawSerie(chartCanvas, config);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("DrawSeries Error : " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the legend in the right canvas: the title at (20, 20), then one row per serie
        /// every 20 pixels starting at 40. Column charts get no legend here.
        /// </summary>
        private void DrawLegends()
        {
            this.rightCanvas.Children.Clear();

            if (Type == ChartType.ClusteredColumns || Type == ChartType.StackedColumns)
            {
                return;
            }

            double xpos = 20;
            double ypos = 20;

            if (LegendTitle != null)
            {
                this.rightCanvas.Children.Add(LegendTitle);
                Canvas.SetTop(LegendTitle, xpos);
                Canvas.SetLeft(LegendTitle, ypos);
            }
                        
            IEnumerator<ChartSerie> i = this.ChartData.GetEnumerator();
            while (i.MoveNext())
            {
                ChartSerie serie = i.Current;
                string legend = serie.SerieLegendText;
                // The serie's empty text is normalised, but the label below still uses the value
                // read before.
                if (String.IsNullOrEmpty(serie.SerieLegendText))
                {
                    serie.SerieLegendText = String.Empty;
                }

                TextBlock textBlock = new TextBlock(new Run(legend));
                textBlock.ToolTip = legend;
                ypos += xpos;

                Rectangle rec = new Rectangle();
                rec.Fill = serie.SerieFirstColor;
                rec.Width = 0;
                rec.Height = 0;

                // The swatch stays zero-sized and off the canvas unless unique colors or
                // ShowAllGraphs is on; its width then moves the text from 20 to 40 pixels.
                if (this.UniqueDataColorForSeries || this.ShowAllGraphs)
                {
                    rec.Width = 10;
                    rec.Height = 10;
                    this.rightCanvas.Children.Add(rec);
                    Canvas.SetTop(rec, ypos + 3);
                    Canvas.SetLeft(rec, xpos);
                }

                this.rightCanvas.Children.Add(textBlock);
                Canvas.SetTop(textBlock, ypos);
                Canvas.SetLeft(textBlock, rec.Width*2 + xpos);

                if (ShowSeriesFilter)
                {
                    if ((Type == ChartType.ScrollableLog) || (Type == ChartType.FixedSizeLog))
                    {
                        if (!serie.visibilityCondition.IsVisible)
                        {
                            // Removing before adding keeps a single Click subscription however
                            // often the legend is rebuilt.
                            serie.visibilityCondition.Click -= new RoutedEventHandler(visibilityCondition_Click);
                            serie.visibilityCondition.Click += new RoutedEventHandler(visibilityCondition_Click);
                        }
                        this.rightCanvas.Children.Add(serie.visibilityCondition);
                        Canvas.SetTop(serie.visibilityCondition, ypos + 2);
                        Canvas.SetLeft(serie.visibilityCondition, 3);
                    }
                }
            }

            // With more than nine series the loop leaves the height at 220 plus 10 per serie after
            // the first, for example 330 for 12 series.
            if (ChartData.Count > 9)
            {
                for (int h = 0; h < ChartData.Count; h++)
                {
                    rightCanvas.Height = 220 + h * 10;
                }
            }
        }

        /// <summary>
        /// A filter checkbox click rebuilds a fixed-size log completely, but only redraws series on
        /// a scrolling log.
        /// </summary>
        private void visibilityCondition_Click(object sender, RoutedEventArgs e)
        {
            if (Type == ChartType.FixedSizeLog)
            {
                UpdateFixedSizeLog();
            }
            else if (Type == ChartType.ScrollableLog)
            {
                DrawSeries();
            }
        }

        /// <summary>
        /// Draws vertical lines from xStartPos one grid step apart, then the horizontal lines,
        /// reusing or stretching the cached horizontal lines for the log types; any exception is
        /// shown in a message box.
        /// </summary>
        private void drawGrid(double xStartPos, double xStartValue)
        {
            try
            {
                double xValue = xStartValue;

                if (config.ChartSize.Width == 0 && config.ChartSize.Height == 0)
                {
                    return;
                }

                for (double i = xStartPos; i <= config.ChartSize.Width; i += xAxisGridSize * config.PixelsInStepX)
                {
                    // A start value off the grid is rounded down and that position skipped, so the
                    // next line carries a grid multiple.
                    if ((xValue % XGridSize) != 0)
                    {
                        xValue -= (xValue % XGridSize);
                        rightMostGridValue = xValue;
                        continue;
                    }

                    Line line = new Line();
                    rightMostGridXPos = i;
                    line.X1 = i;
                    line.Y1 = 0;
                    line.X2 = line.X1;
                    line.Y2 = config.ChartSize.Height;
                    line.StrokeThickness = gridThickness;
                    if (xValue == 0)
                    {
                        line.Stroke = xAxisZeroLineColor;
                        chartCanvas.Children.Add(line);
                    }
                    else if (xAxisVisible)
                    {
                        line.StrokeDashArray = gridLineStyle;
                        line.Stroke = gridColor;
                        chartCanvas.Children.Add(line);
                    }
                    // Every fifth line adds a time label placed four steps back; with grid size 1
                    // and resolution 1, at value 9 the label "5" is placed at the line for 5.
                    if (xValue > 1 && ((xValue % (xAxisGridSize * 5) == XGridSize * 4)))
                    {
                        double toffset = XGridSize * 4 * config.xResolution;
                        string sval = (xValue - toffset).ToString();
                        TextBlock timeLabel = new TextBlock();
                        timeLabel.Text = sval;
                        chartCanvas.Children.Add(timeLabel);
                        Canvas.SetTop(timeLabel, config.ChartSize.Height);
                        Canvas.SetLeft(timeLabel, rightMostGridXPos-(toffset*config.PixelsInStepX));
                        Panel.SetZIndex(timeLabel, -10);
                    }

                    xValue += xAxisGridSize;
                    rightMostGridValue = xValue;
                }

                // A continued scrolling grid only stretches the existing horizontal lines to the
                // new width.
                if (Type == ChartType.ScrollableLog)
                {
                    if (xStartPos > 0)
                    {
                        foreach (Line gridLine in yGridLines)
                        {
                            gridLine.X2 = config.ChartSize.Width;
                        }
                        return;
                    }
                }
                if (Type == ChartType.FixedSizeLog)
                {
                    if (xScale != 1 || yScale != 1)
                    {
                        yGridLines.Clear();
                    }
                }
                // Lines removed by the canvas clear are no longer visible, so those are put back
                // rather than rebuilt.
                if (Type == ChartType.FixedSizeLog && yGridLines.Count > 0)
                {
                    foreach (Line gridLine in yGridLines)
                    {
                        if (!gridLine.IsVisible)
                        {
                            this.chartCanvas.Children.Add(gridLine);
                        }
                    }
                    return;
                }
                yGridLines.Clear();
                // Each recommended line sits (yScaleMax - value) * PixelsInStepY from the top;
                // with yScaleMax 10, 15 pixels per unit and a value of 4 that is 90 pixels.
                if (config.yRecommendedMax != config.yRecommendedMin)
                {
                    Line maxY = new Line();
                    maxY.X1 = 0;
                    maxY.X2 = config.ChartSize.Width;
                    maxY.Y1 = config.yScaleMax * config.PixelsInStepY;
                    maxY.Y1 -= (YRecommendedMin * config.PixelsInStepY);
                    maxY.Y2 = maxY.Y1;
                    maxY.Stroke = yAxisZeroLineColor;
                    maxY.StrokeThickness = gridThickness * 2;

                    Line minY = new Line();
                    minY.X1 = 0;
                    minY.X2 = config.ChartSize.Width;
                    minY.Y1 = config.yScaleMax * config.PixelsInStepY;
                    minY.Y1 -= (YRecommendedMax * config.PixelsInStepY);
                    minY.Y2 = minY.Y1;
                    minY.Stroke = yAxisZeroLineColor;
                    minY.StrokeThickness = gridThickness * 2;

                    chartCanvas.Children.Add(maxY);
                    chartCanvas.Children.Add(minY);
                    yGridLines.Add(maxY);
                    yGridLines.Add(minY);
                }

                for (double i = 0; i <= config.yScaleMax - config.yScaleMin; i += yAxisGridSize)
                {
                    if (config.ChartSize.Width == 0 || config.PixelsInStepY == 0)
                    {
                        return;
                    }

                    Line line = new Line();
                    line.X1 = 0;
                    line.Y1 = i * config.PixelsInStepY;
                    line.X2 = config.ChartSize.Width;
                    line.Y2 = line.Y1;
                    line.StrokeThickness = gridThickness;
                    // i counts units down from yScaleMax, so i equal to yScaleMax is the y value
                    // zero: with a range of -10..10 it is the eleventh line.
                    if (i == config.yScaleMax)
                    {
                        line.Stroke = yAxisZeroLineColor;
                        chartCanvas.Children.Add(line);
                        yGridLines.Add(line);
                    }
                    else if (yAxisVisible)
                    {
                        line.StrokeDashArray = gridLineStyle;
                        line.Stroke = gridColor;
                        chartCanvas.Children.Add(line);
                        yGridLines.Add(line);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("DrawGrid Error : " + e.Message);
            }
        }

        /// <summary>
        /// Only FixedSizeLog gets labels here. Positions left of the canvas move the value onto a
        /// grid multiple without drawing, and each remaining grid position gets a label rounded to
        /// the resolution's decimals.
        /// </summary>
        private void drawHorizontalScrollValues(double xStartPos, double xStartValue)
        {
            if (config.ChartSize.Width == 0 && config.ChartSize.Height == 0)
            {
                return;
            }

            if (Type == ChartType.FixedSizeLog)
            {
                horizontalAxisValues.Children.Clear();
            }
            else
            {
                return;
            }

            double xValue = xStartValue;

            for (double i = xStartPos; i < config.ChartSize.Width; i += xAxisGridSize * config.PixelsInStepX)
            {
                if (i < 0)
                {
                    // A value closer to zero than one step is first raised by a step, so 3 with
                    // grid size 10 becomes 13 and then 10.
                    if (Math.Abs(xValue) < XGridSize)
                    {
                        xValue += XGridSize;
                    }
                    xValue -= (xValue % XGridSize);
                    continue;
                }

                double res = i;
                if (res >= 0 && res <= horisontalAxisLabelExtent.Width+20)
                {
                    int precision = 0;
                    double rounded = xValue;
                    if (config.xResolution != 0)
                    {
                        double scaledXResolution = config.xResolution;
                        while (scaledXResolution < 1)
                        {
                            scaledXResolution *= 10;
                            precision++;
                        }
                        rounded = Math.Round(xValue, precision);
                    }

                    TextBlock tb = new TextBlock(new Run(rounded.ToString()));
                    horizontalAxisValues.Children.Add(tb);
                    Canvas.SetLeft(tb, res);
                    Canvas.SetTop(tb, horzontalAxisLabelOffset.Height);

                    if (XAxisValueRotation != 0)
                    {
                        tb.LayoutTransform = new RotateTransform(XAxisValueRotation);
                    }
                }
                xValue += xAxisGridSize;
            }
        }

        /// <summary>
        /// Returns the largest Values count among series whose first value is not null, or 0 with
        /// no data or no usable series.
        /// </summary>
        private int GetSeriesNumberOfSamples()
        {
            int numberOfSamples = 0;
            if (this.ChartData == null)
            {
                return numberOfSamples;
            }
            IEnumerator<ChartSerie> i = ChartData.GetEnumerator();
            while (i.MoveNext())
            {
                ChartSerie serie = i.Current;
                if (serie.Values != null && serie.Values.Count > 0 && serie.Values[0] != null)
                {
                    if (serie.Values.Count > numberOfSamples)
                    {
                        numberOfSamples = serie.Values.Count;
                    }
                }
            }
            return numberOfSamples;
        }

        /// <summary>
        /// Tracks whether the left button holds the scroll viewer's capture so incoming data does
        /// not move the view while the user drags it.
        /// </summary>
        private void scrollViewer_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                isScrollMouseCaptured = true;
            }

            if (e.LeftButton == MouseButtonState.Released)
            {
                isScrollMouseCaptured = false;
            }
        }
        #endregion
    }
}
