/*
 * An attached bool on ListView that keeps a GridView's auto-sized columns fitted to their data.
 * When it is true, the code watches the ItemsSource property for replacement and the current
 * source's CollectionChanged event, and either one re-measures the columns. State for each list
 * view lives in a static list held through weak references, so tracking does not keep views or
 * collections alive. Setting the property to false unhooks both subscriptions and drops that list
 * view's entries, along with entries whose list view has been collected.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace System.Windows.Controls.SDP3Extensions
{
  public static class ListViewBehaviors
  {
    /// <summary>
    /// Only auto-width columns (Width NaN) are touched. Setting NaN on a column that is already NaN
    /// would be no change, so the width goes to 0 and back to NaN, which makes WPF measure the auto
    /// width again against the current items.
    /// </summary>
    public static void UpdateColumnWidths(GridView gridView)
    {
      foreach (var column in gridView.Columns)
      {
        if (double.IsNaN(column.Width))
        {
          column.Width = 0;
          column.Width = double.NaN;
        }
      }
    }


    #region IsAutoUpdatingColumnWidths

    public static readonly DependencyProperty IsAutoUpdatingColumnWidthsProperty =
        DependencyProperty.RegisterAttached("IsAutoUpdatingColumnWidths",
            typeof(bool),
            typeof(ListViewBehaviors),
            new UIPropertyMetadata(false, OnIsAutoUpdatingColumnWidthsChanged));

    public static bool GetIsAutoUpdatingColumnWidths(ListView listView)
    {
      return (bool)listView.GetValue(IsAutoUpdatingColumnWidthsProperty);
    }

    public static void SetIsAutoUpdatingColumnWidths(ListView listView, bool value)
    {
      listView.SetValue(IsAutoUpdatingColumnWidthsProperty, value);
    }

    /// <summary>
    /// Holds the list view and its subscribed collection through weak references. Each getter
    /// returns null once its target is collected.
    /// </summary>
    private class ListViewState
    {
      public ListView ListView
      {
        get { return (ListView)_listViewReference.Target; }
        private set { _listViewReference.Target = value; }
      }

      public INotifyCollectionChanged INotifyCollectionChanged
      {
        get { return (INotifyCollectionChanged)_iNotifyCollectionChangedReference.Target; }
        set { _iNotifyCollectionChangedReference.Target = value; }
      }

      private WeakReference _listViewReference = new WeakReference(null);
      private WeakReference _iNotifyCollectionChangedReference = new WeakReference(null);

      public ListViewState(ListView listView)
      {
        ListView = listView;
      }
    }
    
    /// <summary>
    /// Shared by every list view. An entry is added when the property becomes true and removed when
    /// it becomes false.
    /// </summary>
    private static List<ListViewState> _listViewStates = new List<ListViewState>();

    private static void OnIsAutoUpdatingColumnWidthsChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      var listView = o as ListView;
      if (listView != null && e.NewValue is bool)
      {
        // ItemsSource has no change event of its own, so the property descriptor delivers its
        // value changes.
        var dependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView));
        if ((bool)e.NewValue)
        {
          dependencyPropertyDescriptor.AddValueChanged(listView, ListViewItemsSourceValueChanged);
          listView.Loaded += ListViewLoaded;
          listView.Unloaded += ListViewUnloaded;
          var listViewState = new ListViewState(listView);
          // Sources that are not observable, such as arrays or plain lists, get no subscription.
          // For them only a replacement of ItemsSource triggers a resize.
          var iNotifyCollectionChanged = listView.ItemsSource as INotifyCollectionChanged;
          if (iNotifyCollectionChanged != null)
          {
            iNotifyCollectionChanged.CollectionChanged += ListViewItemsSourceCollectionChanged;
            listViewState.INotifyCollectionChanged = iNotifyCollectionChanged;
          }

          _listViewStates.Add(listViewState);
        }
        else
        {
          dependencyPropertyDescriptor.RemoveValueChanged(listView, ListViewItemsSourceValueChanged);
          listView.Loaded -= ListViewLoaded;
          listView.Unloaded -= ListViewUnloaded;
          // Only the first entry found for this list view is unsubscribed. The sweep below then
          // removes every entry for it and every entry whose list view was collected.
          var listViewState = _listViewStates.Where(lvs => listView == lvs.ListView).FirstOrDefault();
          if (listViewState != null)
          {
            var iNotifyCollectionChanged = listViewState.INotifyCollectionChanged;
            if (iNotifyCollectionChanged != null)
            {
              iNotifyCollectionChanged.CollectionChanged -= ListViewItemsSourceCollectionChanged;
              listViewState.INotifyCollectionChanged = null;
            }
          }
          // ToArray takes a snapshot first, because removing from the list while enumerating the
          // lazy Where query would throw.
          foreach (var lvs in _listViewStates.Where(lvs => listView == lvs.ListView || lvs.ListView == null).ToArray())
          {
            _listViewStates.Remove(lvs);
          }
        }
      }
    }

    private static void ListViewLoaded(object sender, RoutedEventArgs e)
    {
      var listView = (ListView)sender;
      var dependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView));
      dependencyPropertyDescriptor.RemoveValueChanged(listView, ListViewItemsSourceValueChanged);
      dependencyPropertyDescriptor.AddValueChanged(listView, ListViewItemsSourceValueChanged);
      ListViewItemsSourceValueChanged(listView, EventArgs.Empty);
    }

    private static void ListViewUnloaded(object sender, RoutedEventArgs e)
    {
      var dependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(ListView));
      dependencyPropertyDescriptor.RemoveValueChanged((ListView)sender, ListViewItemsSourceValueChanged);
    }

    /// <summary>
    /// Runs when ItemsSource is replaced. It moves the CollectionChanged subscription from the old
    /// collection to the new one, then fits the columns once to the new data.
    /// </summary>
    private static void ListViewItemsSourceValueChanged(object sender, EventArgs e)
    {
      var listView = sender as ListView;

      if (listView != null)
      {
        // A list view with no state entry, meaning the property is off, is ignored.
        var listViewState = _listViewStates.Where(lvs => listView == lvs.ListView).FirstOrDefault();
        if (listViewState != null)
        {

          var iNotifyCollectionChanged = listViewState.INotifyCollectionChanged;
          if (iNotifyCollectionChanged != null)
          {
            iNotifyCollectionChanged.CollectionChanged -= ListViewItemsSourceCollectionChanged;
            listViewState.INotifyCollectionChanged = null;
          }

          var iNotifyCollectionChanged2 = listView.ItemsSource as INotifyCollectionChanged;
          if (iNotifyCollectionChanged2 != null)
          {
            iNotifyCollectionChanged2.CollectionChanged += ListViewItemsSourceCollectionChanged;
            listViewState.INotifyCollectionChanged = iNotifyCollectionChanged2;
          }
          var gridView = listView.View as GridView;

          if (gridView != null)
          {
            UpdateColumnWidths(gridView);
          }
        }
      }
    }

    private static void ListViewItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // The static handler cannot tell which list view raised the event. It resizes every live
      // tracked list view whose ItemsSource is the sender and whose View is a GridView, so a
      // collection shared by two list views resizes both.
      foreach (GridView gridView in _listViewStates.Select(lvs => lvs.ListView).Where(lv => lv != null && sender == lv.ItemsSource && lv.View is GridView).Select(lv => (GridView)lv.View))
      {
        UpdateColumnWidths(gridView);
      }
    }

    #endregion
  }
}
