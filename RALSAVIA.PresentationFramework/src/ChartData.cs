/*
 * Holds the chart's series and relays their additions and removals to listeners of
 * ChartViewCollectionChanged. Assigning Data subscribes to the source's CollectionChanged event,
 * then raises a synthetic Add event whose item is the string "Data". That event appends the
 * source, cast to ChartSerie, to this collection. Later Add events raised by a series are
 * forwarded with that series' SerieId. While the collection is non-empty, its own Remove events
 * are forwarded as "Data" removals. ReleaseChartData unsubscribes from each series, releases it
 * and empties the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Ixrano.RALSAVIA.PresentationFramework
{
   public class ChartData : ObservableCollection<ChartSerie>
    {      
      #region ChartView
      /// <summary>
      /// Raised with the item "Data" when a series is added or removed, or with a SerieId when a
      /// contained series reports values.
      /// </summary>
      public event NotifyCollectionChangedEventHandler ChartViewCollectionChanged;
      private INotifyCollectionChanged _data;
      /// <summary>
      /// The setter has no null check and dereferences the value at once, so the value must be
      /// non-null.
      /// </summary>
      public INotifyCollectionChanged Data
      {
         set
         {
            _data = value;
            _data.CollectionChanged += _data_CollectionChanged;
            // The string "Data" as the only new item is the marker that the handler below treats
            // as "append _data".
            _data_CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, "Data"));
         }
      }

      /// <summary>
      /// Only Add actions are handled. The sender is either this collection, for the synthetic
      /// event, or a ChartSerie reporting new values.
      /// </summary>
      void _data_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Add)
         {
            // This is null for the synthetic event, because the sender is then this collection, so
            // the forwarding block below only runs for events raised by a series.
            ChartSerie serie = sender as ChartSerie;

            foreach (var o in e.NewItems)
            {
               if (string.IsNullOrEmpty(o as string) == false && o as string== "Data" && _data != null)
               {
                  // The removal handler is attached only when the first series is added, so it is
                  // attached once each time the collection goes from empty to non-empty.
                  if (this.Count == 0)
                  {
                     //Workaround for inconsistent CollectionChanged event on binded data when last item is removed
                     CollectionChanged += _data_CollectionRemoved;
                  }
                  Add(_data as ChartSerie);
                  if (ChartViewCollectionChanged != null)
                  {
                     ChartViewCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, "Data"));
                  }
               }
            }
            // Forwarding needs a non-empty first row. For example, Values = [[]] raises nothing,
            // while [[3.0]] raises Add with the SerieId.
            if (ChartViewCollectionChanged != null && serie != null && serie.Values != null)
            {
               if (serie.Values.Count > 0)
               {
                  if (serie.Values[0] != null)
                  {
                     if (serie.Values[0].Count > 0)
                     {
                        ChartViewCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, serie.SerieId));
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Handles this collection's own events. Each Remove is forwarded as a "Data" removal, and
      /// the handler detaches itself once the last series is gone.
      /// </summary>
      void _data_CollectionRemoved(object sender, NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == NotifyCollectionChangedAction.Remove && sender is ChartData == true)
         {
            if (ChartViewCollectionChanged != null)
            {
               ChartViewCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, "Data"));
            }
            if (Count == 0)
            {
               CollectionChanged -= _data_CollectionRemoved;
            }
         }
      }
      #endregion




      /// <summary>
      /// Linear search comparing SerieId with ordinal string equality. Returns the first match, or
      /// null when no series matches.
      /// </summary>
      public ChartSerie GetChartSerie(string name)
      {
         foreach (var e in this)
         {
            if (e.SerieId == name)
            {
               return e;
            }
         }
         return null;
      }

      /// <summary>
      /// Detaching each series' handler before releasing it keeps the serie's own notifications
      /// from reaching this collection.
      /// </summary>
      public void ReleaseChartData()
      {
         foreach (var e in this)
        {
            e.CollectionChanged -= _data_CollectionChanged;
            e.ReleaseSerie();
         }
         if (Count > 0)
         {
            // The removal handler is detached before Clear. Clear raises Reset rather than Remove
            // in any case, so no "Data" removal is forwarded. _data is reset only when there was
            // something to clear.
            CollectionChanged -= _data_CollectionRemoved;
            Clear();
            _data = null;
         }
      }
   }
}
