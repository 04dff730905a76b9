/*
 * Holds one data series as an observable collection of rows of doubles and draws it on a WPF
 * Canvas in the mode selected by Type. The line modes Scatter, Fault, FixedSizeLog and
 * ScrollableLog draw through a Polyline. That Polyline is created only when Type is set to a
 * non-column type, so Type must be set before drawing a line. The column modes draw one Rectangle
 * per value of the first row. Changes to Values are rebroadcast as Add events through this class's
 * CollectionChanged event. DrawSerie records the config it used, so that ReSizeSerie can turn
 * existing line points back into data units and rescale them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Ixrano.RALSAVIA.PresentationFramework
{
   //A class containing everything needed to draw a serie of data
   public class ChartSerie : INotifyCollectionChanged
   {
      #region Properties
      /// <summary>
      /// Each inner list is one sample. Line modes read element 0, or elements 0 and 1 for scatter
      /// pairs. Column modes read every element of the first row as a bar value.
      /// </summary>
      private ObservableCollection<List<double>> _values;
      /// <summary>
      /// The setter needs a non-null value. It moves the subscription from the old collection to
      /// the new one and notifies only when the first row has data, so assigning an empty
      /// collection stays silent.
      /// </summary>
      public ObservableCollection<List<double>> Values 
      {
         get { return _values; }
         set
         {
            if (_values != null) _values.CollectionChanged -= _values_CollectionChanged;
            _values = value;
            _values.CollectionChanged += _values_CollectionChanged;
            if (_values.Count > 0)
            {
               if (_values[0].Count > 0)
               {
                  OnCollectionChanged("Values");
               }
            }
         } 
      }

      /// <summary>
      /// Reports every change to Values as an Add event. For the column types it first trims Values
      /// down to a single row.
      /// </summary>
      void _values_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         try
         {
            if (_values == null)
            {
               return;
            }
            //Any chart that handles only one serie, should limit the number of series to avoid memory leak
            if (Type == ChartViewer.ChartType.StackedColumns || Type == ChartViewer.ChartType.ClusteredColumns)
            {
               // Rows are removed from the front, so only the newest row survives. For example,
               // after [5,6] is added to [[1,2],[3,4]], only [5,6] is left. Each RemoveAt raises
               // CollectionChanged again and re-enters this handler.
               while(_values.Count > 1)
               {
                  _values.RemoveAt(0);
               }
            }

            // The whole collection is passed as the item. ChartData forwards this event using the
            // sender's SerieId.
            OnCollectionChanged(_values);

         }
         catch (Exception exception)
         {
            // Errors are shown in a message box instead of being propagated.
            MessageBox.Show("Values Error : " + exception.Message);
         }
      }

      private string chartSerieId;
      public string SerieId { get { return chartSerieId; } set { chartSerieId = value; } }


      private ChartViewer.ChartType type;
      /// <summary>
      /// Setting a non-column type replaces scaledLine with a fresh red Polyline, 2 px wide, with
      /// no points, so any points drawn before are discarded. Column types leave scaledLine as it
      /// is.
      /// </summary>
      public ChartViewer.ChartType Type 
      {
         get { return type; }
         set 
         { if (value != ChartViewer.ChartType.ClusteredColumns && value != ChartViewer.ChartType.StackedColumns)
            {
               scaledLine = new System.Windows.Shapes.Polyline();
               scaledLine.StrokeThickness = 2;
               scaledLine.Stroke = Brushes.Red;
               scaledLine.Points = new PointCollection();
            }
            type = value;
         } 
      }

      private System.Windows.Media.Brush secondaryBrush = Brushes.DarkRed;
      /// <summary>
      /// The dash pattern is applied to the line in Scatter and Fault mode and to every column bar.
      /// </summary>
      public DoubleCollection SerieValueLineStyle 
      { 
         set
         {
            dc = value;
         } 
      }


      /// <summary>
      /// Has an effect only once the line exists. The thickness also scales the diameter of the
      /// scatter dots.
      /// </summary>
      public double LineThickness
      {
         set 
         { 
            if (scaledLine != null) 
                scaledLine.StrokeThickness = value; 
         }
      }

      /// <summary>
      /// Multiplies the line thickness to give the scatter dot diameter. For example, thickness 2
      /// with ValueSize 3 gives 6 px dots.
      /// </summary>
      private double valueSize = 1;
      public double ValueSize { get {return valueSize;} set { valueSize = value; } }

      private string legendText = "";
      public string SerieLegendText
      {
         get { return legendText; }
         set { legendText = value; }
      }
      /// <summary>
      /// Left position, in canvas pixels, of this series' columns.
      /// </summary>
      private double stapleXOffset;
      public double StapleXOffset
      {
          set   
         {
             stapleXOffset = value;
         }
      }

      /// <summary>
      /// Its checked state gates drawing: when unchecked, Scatter and Fault draw nothing and the
      /// log lines are hidden.
      /// </summary>
      public CheckBox visibilityCondition = new CheckBox() { IsChecked = true };

      /// <summary>
      /// Snapshot of the size and pixel steps last used by DrawSerie or ReSizeSerie, which
      /// ReSizeSerie uses to undo the old scaling.
      /// </summary>
      ChartViewer.Config previousConfig = new ChartViewer.Config();
      DoubleCollection dc = new DoubleCollection();

      /// <summary>
      /// If the brush list is still null, the getter creates a two-entry list. BrushList then
      /// returns those two brushes instead of its ten defaults. When a line exists, both the getter
      /// and the setter use the line's stroke. Otherwise the setter replaces the first brush, or
      /// creates a one-entry list.
      /// </summary>
      public Brush SerieFirstColor
      {
         get 
         {
             if (brushList == null)
             {
                 brushList = new List<Brush>();
                 brushList.Add(Brushes.Red);
                 brushList.Add(Brushes.DarkRed);
             }
             if (scaledLine != null)
         {
            return scaledLine.Stroke;     
         }
             return brushList[0];
         }
         set 
         {
             if (scaledLine != null)
             {
                 scaledLine.Stroke = value;
             }
             else
             {
                 if (brushList == null)
                 {
                     brushList = new List<Brush>();
                     brushList.Add(value);
                 }
                 else
                 {
                     brushList[0] = value;
                 }
             }
         }
      }

      List<Brush> brushList;
      /// <summary>
      /// Lazily creates a ten-brush palette. Column bars cycle through it by index modulo its
      /// count, and scatter dots use entry 0.
      /// </summary>
      public List<Brush> BrushList
      {
         get 
         {
            if (brushList == null)
            {
               brushList = new List<Brush>();
               brushList.Add(Brushes.LightBlue);
               brushList.Add(Brushes.Goldenrod);
               brushList.Add(Brushes.DarkRed);
               brushList.Add(Brushes.MidnightBlue);
               brushList.Add(Brushes.ForestGreen);
               brushList.Add(Brushes.DeepSkyBlue);
               brushList.Add(Brushes.GreenYellow);
               brushList.Add(Brushes.Firebrick);
               brushList.Add(Brushes.Indigo);
               brushList.Add(Brushes.Blue);
            }
            return brushList;
         }
         set { brushList = value;}
      }
      #endregion

      #region public functions
      //Draws a serie in a specif canvas, and by a specific configuration - updates the view
      public void DrawSerie(Canvas parent, ChartViewer.Config conf)
      {
         try
         {
            // The config is recorded before the empty check, so a later resize uses the latest
            // scale even when nothing was drawn.
            previousConfig.ChartSize = conf.ChartSize;
            previousConfig.PixelsInStepX = conf.PixelsInStepX;
            previousConfig.PixelsInStepY = conf.PixelsInStepY;

            if (Values == null || Values.Count == 0 || Values[Values.Count - 1].Count == 0)
            {
               return;
            }
            //A scenario that draws a scattered path
            if (Type == ChartViewer.ChartType.Scatter || Type == ChartViewer.ChartType.Fault)
            {
                if (visibilityCondition.IsChecked != true)
                    return;
               // Scatter and Fault rebuild the whole line from every row on each call.
               IEnumerator<List<double>> enumerator = Values.GetEnumerator();
               scaledLine.StrokeDashArray = dc;
               scaledLine.Points = new PointCollection();
               parent.Children.Add(scaledLine);
               double previous = 0;
               while (enumerator.MoveNext())
               {
                  List<double> BarValue = enumerator.Current;
                  // A two-element row is an (x, y) pair. Any other row gives y in element 0, and x
                  // advances by xResolution, or by 1 when xResolution is not positive. x starts at
                  // 0 and advances before it is used, so rows [4],[6] with xResolution 0.5 land at
                  // x 0.5 and x 1.0.
                  bool scatter = BarValue.Count == 2;
                  //If scatter, then the first value specifies the horizontal offset
                  if (scatter)
                  {
                     previous = BarValue[0] - conf.xScaleMin;
                  }
                  else
                  {
                     if (conf.xResolution > 0)
                     {
                        previous += conf.xResolution;
                     }
                     else
                     {
                        previous += 1;
                     }
                  }

                  Point point;
                  if (scatter)
                  {
                     point = new Point(previous, BarValue[1]);
                  }
                  else
                  {
                     point = new Point(previous, BarValue[0]);
                  }

                  // Converts data units to pixels. Y is offset by yScaleMin, scaled, then flipped
                  // because canvas Y grows downward. For example, y 10, yScaleMin 0, step 2 and
                  // height 300 give Y 280.
                  point.X *= conf.PixelsInStepX;
                  point.Y -= conf.yScaleMin;
                  point.Y *= conf.PixelsInStepY;
                  point.Y = parent.ActualHeight - point.Y;
                  scaledLine.Points.Add(point);
                        // Each dot is centred on its point, and its tooltip shows element 0, which
                        // is x for a pair.
                        Ellipse dot = new Ellipse();
                        dot.Width = scaledLine.StrokeThickness * valueSize;
                        dot.Height = dot.Width;
                        dot.Fill = BrushList[0];
                        dot.ToolTip = BarValue[0].ToString();
                        parent.Children.Add(dot);
                        Canvas.SetLeft(dot, point.X - dot.Width / 2);
                        Canvas.SetTop(dot, point.Y - dot.Width / 2);
               }
            }
            else if (Type == ChartViewer.ChartType.FixedSizeLog)
            {
               // When a row has arrived since the last draw, every existing point shifts one step
               // left. When the line has more than two points, any point at X <= 0 clears what has
               // been gathered so far, so only the last such point and the points after it are
               // kept.
               PointCollection pc = new PointCollection();
               IEnumerator<Point> pointsEnum = scaledLine.Points.GetEnumerator();
               while (pointsEnum.MoveNext())
               {
                  Point point = pointsEnum.Current;
                  if (previousNumberOfValues < Values.Count)
                  {
                     point.X -= conf.xResolution * conf.PixelsInStepX;
                  }
                  
                  if (scaledLine.Points.Count > 2)
                  {
                     if (point.X <= 0)
                     {
                        pc.Clear();
                     }
                  }
                  pc.Add(point);
               }
               previousNumberOfValues = Values.Count;

               if (pc.Count > 0)
               {
                  // Clamps the leftmost point to one step off-screen, so the line enters from the
                  // left edge.
                  if (pc[0].X < -conf.PixelsInStepX)
                  {
                     Point pointFix = pc[0];
                     pointFix.X = -conf.PixelsInStepX;
                     pc.RemoveAt(0);
                     pc.Insert(0, pointFix);
                  }
               }
               scaledLine.Points = pc;


               // A new point is added only when the value changed in one of the last two steps,
               // for the first row, or when the line has a single point. Otherwise, during a flat
               // run such as 5, 5, 5, the last point is stretched to the chart width.
               double value = Values[Values.Count - 1][0];
               double diffPrev = 0;
               if (Values.Count > 2)
               {
                  diffPrev = (Values[Values.Count - 2][0] - Values[Values.Count - 3][0]);
               }
               double diff = (Values.Count > 1) ? value - Values[Values.Count - 2][0] : 0;

               if (diff != 0 || diffPrev != 0 || Values.Count == 1 || scaledLine.Points.Count == 1)
               {
                  // New points go at the right edge. For example, with xMin 0, xMax 10 and step
                  // 20, cord is 180, or 200 when the value changed.
                  double cord = (conf.xScaleMax - conf.xScaleMin) * conf.PixelsInStepX - conf.PixelsInStepX;
                  if (diff != 0)
                  {
                     cord += conf.PixelsInStepX;
                  }
                  Point p = new Point(cord, value);
                  p.Y -= conf.yScaleMin;
                  p.Y *= conf.PixelsInStepY;
                  p.Y = parent.ActualHeight - p.Y;
                  scaledLine.Points.Add(p);
               }
               else
               {
                  Point lastPoint = scaledLine.Points[scaledLine.Points.Count - 1];
                  lastPoint.X = conf.ChartSize.Width;
                  scaledLine.Points.RemoveAt(scaledLine.Points.Count - 1);
                  scaledLine.Points.Add(lastPoint);
               }
               parent.Children.Add(scaledLine);
               if (visibilityCondition.IsChecked == true)
               {
                  scaledLine.Visibility = Visibility.Visible;
               }
               else
               {
                  scaledLine.Visibility = Visibility.Hidden;
               }
            }
            else if (Type == ChartViewer.ChartType.ScrollableLog)
            {
               double value = Values[Values.Count - 1][0];
               double diffPrev = 0;
               if (Values.Count > 2)
               {
                  diffPrev = (Values[Values.Count - 2][0] - Values[Values.Count - 3][0]);
               }

               double diff = (Values.Count > 1) ? value - Values[Values.Count - 2][0] : 0;


               if (diff != 0 || diffPrev != 0 || Values.Count == 1 || scaledLine.Points.Count == 1)
               {

                  // X grows with the row count, so the line extends rightward instead of shifting.
                  // For example, with xMin 0, xMax 10, step 20 and 4 rows, cord is 200 + 60 = 260,
                  // plus 20 when the value changed.
                  double cord = (conf.xScaleMax - conf.xScaleMin) * conf.PixelsInStepX + (Values.Count - 1) * conf.PixelsInStepX;
                  if (diff != 0)
                  {
                     cord += conf.PixelsInStepX;
                  }
                  Point p = new Point(cord, value);
                  p.Y -= conf.yScaleMin;
                  p.Y *= conf.PixelsInStepY;
                  p.Y = parent.ActualHeight - p.Y;
                  scaledLine.Points.Add(p);
               }
               else
               {
                  Point lastPoint = scaledLine.Points[scaledLine.Points.Count - 1];
                  lastPoint.X = conf.ChartSize.Width;
                  scaledLine.Points.RemoveAt(scaledLine.Points.Count - 1);
                  scaledLine.Points.Add(lastPoint);
               }
               // The line is attached to the canvas only when it gets its first point. Later draws
               // reuse the attached line.
               if (scaledLine.Points.Count == 1)
               {
                  parent.Children.Add(scaledLine);
               }

               if (visibilityCondition.IsChecked == true)
               {
                  scaledLine.Visibility = Visibility.Visible;
               }
               else
               {
                  scaledLine.Visibility = Visibility.Hidden;
               }
            }

            else if (Type == ChartViewer.ChartType.ClusteredColumns || Type == ChartViewer.ChartType.StackedColumns)
            {
               // Only the first row is drawn. The Values handler keeps a single row for the column
               // types.
               IEnumerator<List<double>> enumerator = Values.GetEnumerator();
               //Fetch first value(s) to set start coordinate
               if (enumerator.MoveNext())
               {
                  double positiveAccumulation = 0, negativeAccumulation = 0;
                  List<double> BarValue = enumerator.Current;
                  for (int i = 0; i < BarValue.Count; i++)
                  {
                     double value = BarValue[i];
                     //Unless specified otherwise by user, StapleLeft can remain constant
                     Rectangle bar = new Rectangle();
                     bar.StrokeDashArray = dc;
                     double relativeValue = 0;
                     double relativeToZeroValue = 0;
                     double top = 0;
                     double height = 0;
                     
                     // A positive bar rises from the zero line, and a negative bar hangs from it.
                     // For example, with yScaleMin -10, step 10 and height 200, the zero line is
                     // at 100. Value 5 gives top 50 and height 50. Value -3 gives top 100 and
                     // height 30.
                     if (value > 0)
                     {
                        relativeValue = value - conf.yScaleMin;
                        top = conf.ChartSize.Height - relativeValue * conf.PixelsInStepY;
                        height = (relativeValue + conf.yScaleMin) * conf.PixelsInStepY;
                     }
                     else
                     {
                        relativeToZeroValue -= value;
                        relativeValue -= conf.yScaleMin;
                        top = conf.ChartSize.Height - relativeValue * conf.PixelsInStepY;
                        height = relativeToZeroValue * conf.PixelsInStepY;
                     }
                     // In stacked mode, each later bar is offset by the pixel height of the
                     // earlier bars of the same sign. For example, values 3 and 2 with step 10 put
                     // the second bar 30 px higher.
                     if (i > 0 && Type == ChartViewer.ChartType.StackedColumns)
                     {
                        if (value >= 0)
                        {
                           top += positiveAccumulation;
                        }
                        else
                        {
                           top += negativeAccumulation;
                        }
                     }
                     // A zero value still shows as a bar 1 px high.
                     if (height == 0)
                     {
                        height = 1;
                     }
                     bar.Height = height;

                     bar.Fill = BrushList[i % BrushList.Count];
                     bar.ToolTip = value;
                     // Clustered columns split the column width evenly. For example, width 60 with
                     // 3 values gives bars 20 px wide at offsets 0, 20 and 40.
                     if (Type == ChartViewer.ChartType.ClusteredColumns && BarValue.Count > 1)
                     {
                        bar.Width = conf.ColumnWidth / BarValue.Count;
                        Canvas.SetLeft(bar, stapleXOffset + i * conf.ColumnWidth / BarValue.Count);
                     }
                     else
                     {
                        bar.Width = conf.ColumnWidth;
                        Canvas.SetLeft(bar, stapleXOffset);
                     }
                     Canvas.SetTop(bar, top);
                     parent.Children.Add(bar);
                     if (value > 0)
                     {
                        positiveAccumulation -= value * conf.PixelsInStepY;
                     }
                     else
                     {
                        negativeAccumulation -= value * conf.PixelsInStepY;
                     }
                  }
               }
            }
         }
         catch (Exception exception)
         {
            MessageBox.Show("DrawSerie Error : " + exception.Message);
         }
      }

      /// <summary>
      /// Only the log types are rescaled. Each point is turned back into data units with
      /// previousConfig and then scaled with the new config. Only the pixel steps and the height
      /// change, and the yScaleMin offset stays folded into the values.
      /// </summary>
      public void ReSizeSerie(Canvas parent, ChartViewer.Config conf)
      {
         if (Type == ChartViewer.ChartType.ScrollableLog || Type == ChartViewer.ChartType.FixedSizeLog)
         {
            if(scaledLine != null && scaledLine.Points.Count > 0)
            {
               PointCollection newPoints = new PointCollection();
               IEnumerator<Point> allPoints = scaledLine.Points.GetEnumerator();
               while (allPoints.MoveNext())
               {
                  Point p = allPoints.Current;
                  p.Y = previousConfig.ChartSize.Height - p.Y;
                  p.Y /= previousConfig.PixelsInStepY;
                  p.X /= previousConfig.PixelsInStepX;

                  p.Y *= conf.PixelsInStepY;
                  p.Y = parent.ActualHeight - p.Y;
                  p.X *= conf.PixelsInStepX;

                  newPoints.Add(p);
               }
               scaledLine.Points.Clear();
               scaledLine.Points = newPoints;
               previousConfig.ChartSize = conf.ChartSize;
               previousConfig.PixelsInStepX = conf.PixelsInStepX;
               previousConfig.PixelsInStepY = conf.PixelsInStepY;
               // Re-attaches the line if it is not on any canvas.
               if (scaledLine.Parent == null)
               {
                  parent.Children.Add(scaledLine);
               }
            }
         }
      }

      #region INotifyCollectionChanged

      public  event NotifyCollectionChangedEventHandler CollectionChanged;
      /// <summary>
      /// Raises an Add event carrying the given item. Errors thrown by handlers are shown in a
      /// message box.
      /// </summary>
      protected void OnCollectionChanged(Object obj)
      {
         try
         {
            if (CollectionChanged != null)
            {
               CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, obj));
            }
         }
         catch (Exception exception)
         {
            MessageBox.Show("Error : " + exception.Message);
         }
      }

      #endregion
      #region values
      /// <summary>
      /// The number of points in the drawn line, or 0 when there is no line.
      /// </summary>
      public int NumberOfLineValues
      {
         get 
         {
             if (scaledLine != null)
             {
                 return scaledLine.Points.Count;
             }
             return 0;
         }
      }
      /// <summary>
      /// The number of values in the first row, that is, the bars per column. Values must be
      /// non-null and non-empty.
      /// </summary>
      public int NumberOfColumns
      {
        get
        {
           return Values[0].Count;
        }
      }
      #endregion
      /// <summary>
      /// The handler is detached before Clear, so clearing raises no notification. Afterwards
      /// Values is null, NumberOfLineValues returns 0 and DrawSerie returns early.
      /// </summary>
      public void ReleaseSerie()
      {
         if (_values != null)
         {
            _values.CollectionChanged -= _values_CollectionChanged;
            _values.Clear();
            _values = null;
         }
         if (scaledLine != null)
         {
            scaledLine.Points.Clear();
            scaledLine = null;
         }
      }
      
      #endregion



      /// <summary>
      /// The row count seen at the last FixedSizeLog draw, used to detect a new row and shift the
      /// points left.
      /// </summary>
      private int previousNumberOfValues;
      /// <summary>
      /// Null until Type is set to a non-column type.
      /// </summary>
      private Polyline scaledLine;
      
   }
}
