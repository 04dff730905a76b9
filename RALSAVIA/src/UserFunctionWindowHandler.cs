/*
 * Keeps at most one open UserFunctionWindow per user function name. Asking for a function whose
 * window is already open activates that window; otherwise a new one is created, registered,
 * subscribed to Closed and shown. The Closed handler removes the entry when the user closes a
 * window, and Clear closes every window and empties the map.
 */
using System;
using System.Collections.Generic;
using Ixrano.RALSAVIA.Logic;

namespace Ixrano.RALSAVIA.Application
{
    public class UserFunctionWindowHandler
    {
        private readonly Dictionary<string, UserFunctionWindow> _userFunctionWindows;

        public UserFunctionWindowHandler()
        {
            _userFunctionWindows = new Dictionary<string, UserFunctionWindow>();
        }

        public void Clear()
        {
            foreach (var uf in _userFunctionWindows)
            {
                // The handler is removed before Close because Closed would otherwise remove
                // entries from the dictionary while it is being enumerated, which throws.
                uf.Value.Closed -= UserFunctionWindowClosed;
                uf.Value.Close();
            }

            _userFunctionWindows.Clear();
        }

        public void ShowUserFunctionDescription(UserFunction userFunction)
        {
            if (userFunction == null)
                return;

            // Windows are keyed by Name, so two functions with the same name share one window.
            if (_userFunctionWindows.ContainsKey(userFunction.Name))
            {
                _userFunctionWindows[userFunction.Name].Activate();
            }
            else
            {
                var ufWindow = new UserFunctionWindow(userFunction);
                _userFunctionWindows.Add(userFunction.Name, ufWindow);
                ufWindow.Closed += UserFunctionWindowClosed;
                ufWindow.Show();
            }
        }

        private void UserFunctionWindowClosed(object sender, EventArgs e)
        {
            var userFuWindow = sender as UserFunctionWindow;

            // Only removes entries for windows that are still registered, so a window closed after
            // Clear is ignored.
            if (userFuWindow != null && _userFunctionWindows.ContainsKey(userFuWindow.UserFunction.Name))
            {
                _userFunctionWindows.Remove(userFuWindow.UserFunction.Name);
            }
        }
    }
}
