/*
 * Attached properties that control how a WPF window closes. Setting CanClose greys or re-enables
 * the system menu's close item through WindowHelper. It also creates a ClosingMonitor, which
 * cancels Closing while the value is false. CanForceCloseWithPanicKey hooks PreviewKeyDown so that
 * Space calls ForceClose, which sets CanClose back to true before closing. ActionToBeCalledOnPanic
 * runs a given action on Space. Both monitor classes keep a static set of hooked windows, so each
 * window is subscribed once, and they unhook on Closed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Ixrano.Taldanex.UserFramework.UI;

namespace System.Windows.SDP3Extensions
{
  public static class WindowBehaviours
  {
    #region CanClose Property

    /// <summary>
    /// Defaults to true, so a window closes normally until the property is set to false. Each
    /// change re-applies the menu state and makes sure the closing check is installed.
    /// </summary>
    public static readonly DependencyProperty CanCloseProperty =
        DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(Window),
            new PropertyMetadata(true, OnCanCloseChanged));

    /// <summary>
    /// Hooks a window's Closing and Closed events at most once. The handler delegates keep the
    /// first instance for a window alive until the window closes, and later instances for that
    /// window hook nothing.
    /// </summary>
    private class ClosingMonitor
    {
      #region Static Fields

      /// <summary>
      /// Static, so it is shared by every instance. This set decides whether a window is already
      /// hooked.
      /// </summary>
      private static HashSet<Window> _windows = new HashSet<Window>();

      #endregion

      #region Private Fields

      /// <summary>
      /// Incremented in the constructor and decremented in the finalizer, so it counts instances
      /// not yet finalized.
      /// </summary>
      private static int counter = 0;

      #endregion

      #region Constructors

      public ClosingMonitor(Window w)
      {
        ++counter;
        if (w == null)
          return;
        // CanClose can change many times on one window. This check stops a second subscription
        // that would run w_Closing twice.
        if (!_windows.Contains(w))
        {
          if (_windows.Add(w))
          {
            w.Closing += w_Closing;
            w.Closed += w_Closed;
          }
        }
      }

      #endregion

      #region Destructors

      ~ClosingMonitor()
      {
        --counter;
      }

      #endregion

      #region Private Methods

      private void w_Closed(object sender, EventArgs e)
      {
        var w = sender as Window;
        if (w == null)
          return;

        // Removing the window from the static set drops the last reference this class holds to it,
        // so the closed window can be collected.
        w.Closing -= w_Closing;
        w.Closed -= w_Closed;
        bool result = _windows.Remove(w);
      }

      private void w_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
        var w = sender as Window;
        if (w == null)
          return;
        // A cancel already set by another Closing handler is kept as is.
        if (e.Cancel)
          return;
        object val = w.GetValue(CanCloseProperty);
        if (val == null)
          return;
        bool? b = val as bool?;
        if (!b.HasValue)
          return;
        // CanClose false sets Cancel to true, so Close() does nothing. ForceClose sets CanClose to
        // true first, which lets its Close() through.
        e.Cancel = !b.Value;
      }

      #endregion
    }
    private static void OnCanCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var w = d as Window;
      if ((bool)e.NewValue)
      {
        WindowHelper.EnableClose(w);
      }
      else
      {
        WindowHelper.DisableClose(w);
      }
      // A monitor is created on every change, but the constructor hooks only windows not yet in
      // the set.
      new ClosingMonitor(w);
    }

    public static void SetCanClose(DependencyObject d, bool value)
    {
      d.SetValue(CanCloseProperty, value);
    }

    public static bool GetCanClose(DependencyObject d)
    {
      return (bool)d.GetValue(CanCloseProperty);
    }

    #endregion

    #region CanForceClose Property

    /// <summary>
    /// No default is given, so the value starts as false. The callback runs only when the new value
    /// differs from the current one.
    /// </summary>
    public static readonly DependencyProperty CanForceCloseWithPanicKeyProperty =
        DependencyProperty.RegisterAttached("CanForceCloseWithPanicKey", typeof(bool), typeof(Window),
            new PropertyMetadata(OnCanForceCloseWithPanicKeyChanged));

    /// <summary>
    /// Same tracking scheme as ClosingMonitor, with its own static set. Space on a hooked window
    /// calls ForceClose, which overrides CanClose.
    /// </summary>
    private class CanForceCloseWithPanicKeyMonitor
    {
      #region Static Fields

      private List<Key> _allowedAbortKeys = new List<Key>()
      {
          Key.Space
      };
      private static int counter = 0;
      private static HashSet<Window> _windows = new HashSet<Window>();

      #endregion

      #region Constructors

      public CanForceCloseWithPanicKeyMonitor(Window w)
      {
        ++counter;
        if (w == null)
          return;
        if (!_windows.Contains(w))
        {
          if (_windows.Add(w))
          {
            w.Closed += w_Closed;
            w.PreviewKeyDown += w_PreviewKeyDown;
          }
        }
      }


      ~CanForceCloseWithPanicKeyMonitor()
      {
        --counter;
      }

      private void w_Closed(object sender, EventArgs e)
      {
        var w = sender as Window;
        if (w == null)
          return;
        w.PreviewKeyDown -= w_PreviewKeyDown;
        w.Closed -= w_Closed;
        bool result = _windows.Remove(w);
      }

      #endregion
      #region Private Methods

      private void w_PreviewKeyDown(object sender, KeyEventArgs e)
      {
        var w = sender as Window;
        if (w == null)
          return;
        // Marking the key handled stops Space from reaching the controls of the window being
        // closed.
        if (_allowedAbortKeys.Contains(e.Key) && GetCanForceCloseWithPanicKey(w))
        {
          w.ForceClose();
          e.Handled = true;
        }
      }

      #endregion
    }

    private static void OnCanForceCloseWithPanicKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var w = d as Window;
      if (w == null)
        return;
      // The window is hooked whatever the new value is. It stays hooked until it closes.
      new CanForceCloseWithPanicKeyMonitor(w);
    }

    public static void SetCanForceCloseWithPanicKey(DependencyObject d, bool value)
    {
      d.SetValue(CanForceCloseWithPanicKeyProperty, value);
    }

    public static bool GetCanForceCloseWithPanicKey(DependencyObject d)
    {
      return (bool)d.GetValue(CanForceCloseWithPanicKeyProperty);
    }

    #endregion

    #region ActionToBeCalledOnPanic

    public static readonly DependencyProperty ActionToBeCalledOnPanicProperty = DependencyProperty.RegisterAttached(
        "ActionToBeCalledOnPanic", typeof(Action), typeof(WindowBehaviours), new PropertyMetadata(default(Action), PropertyChangedCallback));

    public static Action GetActionToBeCalledOnPanic(DependencyObject obj)
    {
      return (Action)obj.GetValue(ActionToBeCalledOnPanicProperty);
    }

    public static void SetActionToBeCalledOnPanic(DependencyObject obj, Action value)
    {
      obj.SetValue(ActionToBeCalledOnPanicProperty, value);
    }

    private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
    {
      var window = dependencyObject as Window;
      if (window == null)
        return;
      var action = dependencyPropertyChangedEventArgs.NewValue as Action;
      window.PreviewKeyDown -= OnPanicPreviewKeyDown;
      if (action == null)
        return;
      // One shared handler per window runs the current action, so Space runs only the latest
      // value. The key is not marked handled, so Space still reaches the focused control.
      window.PreviewKeyDown += OnPanicPreviewKeyDown;
    }

    private static void OnPanicPreviewKeyDown(object sender, KeyEventArgs args)
    {
      var window = sender as Window;
      if (window == null)
        return;
      List<Key> allowedAbortKeys = new List<Key>()
          {
              Key.Space
          };
      var action = GetActionToBeCalledOnPanic(window);
      if (action != null && allowedAbortKeys.Contains(args.Key))
      {
        action();
      }
    }

    #endregion


  }
}
