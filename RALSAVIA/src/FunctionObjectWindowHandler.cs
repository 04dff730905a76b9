/*
 * Keeps at most one window open per function object and ties each window's lifetime to events
 * raised on UIFunctionObject. An Opened event either brings the existing window forward or creates
 * and shows a new one. Expanded and Deleted close and forget the matching window, a window the
 * user closes removes itself, and Clear closes them all.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ixrano.RALSAVIA.Logic.UIItems;

namespace Ixrano.RALSAVIA.Application
{
    public class FunctionObjectWindowHandler : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Each function object maps to its single open window; the entry is removed whenever that
        /// window closes.
        /// </summary>
        private readonly Dictionary<UIFunctionObject, FunctionObjectWindow> _functionObjectWindows;

        public FunctionObjectWindowHandler()
        {
            _functionObjectWindows = new Dictionary<UIFunctionObject, FunctionObjectWindow>();
            UIFunctionObject.Opened += UIFunctionObjectOpened;
            UIFunctionObject.Deleted += UIFunctionObjectDeleted;
            UIFunctionObject.Expanded += UIFunctionObjectExpanded;
        }

        ~FunctionObjectWindowHandler()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a call from Dispose removes the static event subscriptions; from the finalizer,
        /// disposing is false and the handler is only marked disposed. The flag makes repeated
        /// calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    UIFunctionObject.Opened -= UIFunctionObjectOpened;
                    UIFunctionObject.Deleted -= UIFunctionObjectDeleted;
                    UIFunctionObject.Expanded -= UIFunctionObjectExpanded;
                }
                _disposed = true;
            }
        }

        public void Clear()
        {
            // Each Closed handler is detached before Close, because FunctionObjectWindowClosed
            // would otherwise remove entries during this foreach and break the enumeration.
            foreach (KeyValuePair<UIFunctionObject, FunctionObjectWindow> keyValuePair in _functionObjectWindows)
            {
                keyValuePair.Value.Closed -= FunctionObjectWindowClosed;
                keyValuePair.Value.Close();
            }
            _functionObjectWindows.Clear();
        }

        private void UIFunctionObjectExpanded(object sender, EventArgs e)
        {
            RemoveFunctionObject(sender as UIFunctionObject);
        }

        private void UIFunctionObjectDeleted(object sender, EventArgs e)
        {
            RemoveFunctionObject(sender as UIFunctionObject);
        }

        /// <summary>
        /// A sender that is not a UIFunctionObject arrives as null and is ignored, as is a function
        /// object with no open window.
        /// </summary>
        private void RemoveFunctionObject(UIFunctionObject uiFunctionObject)
        {
            if (uiFunctionObject == null)
            {
                return;
            }
            if (_functionObjectWindows.ContainsKey(uiFunctionObject))
            {
                _functionObjectWindows[uiFunctionObject].Closed -= FunctionObjectWindowClosed;
                _functionObjectWindows[uiFunctionObject].Close();
                _functionObjectWindows.Remove(uiFunctionObject);
            }
        }

        /// <summary>
        /// Dropping the entry lets the next Opened event create a fresh window instead of
        /// activating a closed one.
        /// </summary>
        private void FunctionObjectWindowClosed(object sender, EventArgs e)
        {
            if (sender is FunctionObjectWindow)
            {
                FunctionObjectWindow functionWindows = sender as FunctionObjectWindow;
                functionWindows.Closed -= FunctionObjectWindowClosed;
                _functionObjectWindows.Remove(functionWindows.UIFunctionObject);
            }
        }

        private void UIFunctionObjectOpened(object sender, EventArgs e)
        {
            if (sender is UIFunctionObject)
            {
                UIFunctionObject uiFunctionObject = sender as UIFunctionObject;
                if (_functionObjectWindows.ContainsKey(uiFunctionObject))
                {
                    _functionObjectWindows[uiFunctionObject].Activate();
                }
                else
                {
                    FunctionObjectWindow functionWindow = new FunctionObjectWindow(uiFunctionObject);
                    // The entry is added before Show, so the function object counts as open from
                    // this point on.
                    functionWindow.Owner = System.Windows.Application.Current.MainWindow;
                    _functionObjectWindows.Add(uiFunctionObject, functionWindow);
                    functionWindow.Closed += FunctionObjectWindowClosed;
                    functionWindow.Show();
                }
            }
        }
    }
}
