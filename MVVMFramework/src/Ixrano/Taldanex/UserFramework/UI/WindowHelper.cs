/*
 * Win32 helpers that act on the native window behind a WPF Window. The close item is enabled or
 * greyed by command in the window's system menu. The whole system menu is removed, restored or
 * toggled by changing the WS_SYSMENU style bit. The current monitor's full size is read and
 * converted from device pixels to WPF units. All of these need the native window to exist, because
 * WindowInteropHelper.Handle stays zero until it does.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixrano.Taldanex.UserFramework.UI
{
    public static class WindowHelper
    {
        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern int EnableMenuItem(IntPtr hMenu, int wIDEnableItem, int wEnable);

        [DllImport("User32.dll", EntryPoint = "GetWindowLong")]
        static extern int GetWindowLongPtr(IntPtr hWnd, int nIndex);

        [DllImport("User32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLongPtr(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFOEX
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public char[] szDevice;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        public static extern bool GetMonitorInfo(System.Runtime.InteropServices.HandleRef hmonitor, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out] MONITORINFOEX monitorInfo);

        private const Int32 GWL_STYLE = -16;
        private const Int32 WS_SYSMENU = 0x00080000;
        private const Int32 WS_MAXIMIZEBOX = 0x00010000;
        private const Int32 WS_MINIMIZEBOX = 0x00020000;

        private const int MF_BYCOMMAND = 0x00000000;
        private const int MF_GRAYED = 0x00000001;
        private const int MF_ENABLED = 0x00000000;

        const UInt32 SC_CLOSE = 0xF060;

        const UInt32 WM_SHOWWINDOW = 0x00000018;
        const UInt32 WM_CLOSE = 0x0010;

        private const int MONITOR_DEFAULTTONEAREST = 0x00000002;
        
        public static void EnableClose(System.Windows.Window window)
        {
          // Locking on the window serializes these helpers for the same window across threads. Any
          // other code that locks this Window object contends with them.
          lock (window)
          {
            System.Windows.Interop.WindowInteropHelper wd = new System.Windows.Interop.WindowInteropHelper(window);

            IntPtr hWnd = wd.Handle;
            // Passing false returns the window's own copy of the system menu for changing, rather
            // than resetting it to the default.
            IntPtr sysMenu = GetSystemMenu(hWnd, false);

            if (sysMenu != IntPtr.Zero)
            {
              // MF_ENABLED and MF_BYCOMMAND are both zero, so SC_CLOSE is matched as a command ID,
              // not as a menu position.
              EnableMenuItem(sysMenu, (int)SC_CLOSE, MF_ENABLED);
            }
          }
        }

        public static void DisableClose(System.Windows.Window window)
        {
          lock (window)
          {
            System.Windows.Interop.WindowInteropHelper wd = new System.Windows.Interop.WindowInteropHelper(window);

            IntPtr hWnd = wd.Handle;
            IntPtr sysMenu = GetSystemMenu(hWnd, false);

            if (sysMenu != IntPtr.Zero)
            {
              // MF_GRAYED combined with the zero MF_BYCOMMAND greys and disables the SC_CLOSE
              // command item.
              EnableMenuItem(sysMenu, (int)SC_CLOSE, MF_GRAYED);
            }
          }
        }

        /// <summary>
        /// May only work without security run level elevation...
        /// </summary>
        /// <param name="window"></param>
        public static void RemoveSystemMenu(System.Windows.Window window)
        {
          lock (window)
          {
            System.Windows.Interop.WindowInteropHelper wd = new System.Windows.Interop.WindowInteropHelper(window);

            IntPtr hWnd = wd.Handle;
            // GWL_STYLE reads the window style bits. Clearing WS_SYSMENU removes the system menu
            // and, with it, the caption buttons.
            int style = GetWindowLongPtr(hWnd, GWL_STYLE);
            SetWindowLongPtr(hWnd, GWL_STYLE, style & ~WS_SYSMENU);
          }
        }

        /// <summary>
        /// Should be used to revert state after a call to RemoveSystemMenu!
        /// </summary>
        /// <param name="window"></param>
        public static void ShowSystemMenu(System.Windows.Window window)
        {
          lock (window)
          {
            System.Windows.Interop.WindowInteropHelper wd = new System.Windows.Interop.WindowInteropHelper(window);

            IntPtr hWnd = wd.Handle;
            int style = GetWindowLongPtr(hWnd, GWL_STYLE);
            // OR-ing the bit in is idempotent, so calling this while the menu is already shown
            // changes nothing.
            SetWindowLongPtr(hWnd, GWL_STYLE, style | WS_SYSMENU);
          }
        }

        /// <summary>
        /// May only work without security run level elevation...
        /// </summary>
        /// <param name="window"></param>
        public static void ToggleSystemMenu(System.Windows.Window window)
        {
          lock (window)
          {
            System.Windows.Interop.WindowInteropHelper wd = new System.Windows.Interop.WindowInteropHelper(window);

            IntPtr hWnd = wd.Handle;
            int style = GetWindowLongPtr(hWnd, GWL_STYLE);
            // The test is true only when the WS_SYSMENU bit is already set. For example, style
            // 0x000B0000 contains 0x00080000, so it becomes 0x00030000.
            if ((style | WS_SYSMENU) == style)
            {
              //Hide it...
              SetWindowLongPtr(hWnd, GWL_STYLE, style & ~WS_SYSMENU);
            }
            else
            {
              //Show it again...
              SetWindowLongPtr(hWnd, GWL_STYLE, style | WS_SYSMENU);
            }
          }
        }



        /// <summary>
        /// Returns positive infinity for both sides when there is no window, no native handle or no
        /// composition target yet, so a caller gets an unbounded size rather than zero.
        /// </summary>
        public static System.Windows.Size GetScreenResolutionOfCurrentMonitor(System.Windows.Window window)
        {
          System.Windows.Size resolution = new System.Windows.Size();
          resolution.Width = double.PositiveInfinity;
          resolution.Height = double.PositiveInfinity;

          if (window == null)
            return resolution;
          
          System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(window);
          if (helper == null)
            return resolution;

          if (helper.Handle == IntPtr.Zero)
            return resolution;

          // MONITOR_DEFAULTTONEAREST picks the monitor the window overlaps most, or the nearest
          // one if it overlaps none.
          IntPtr monitorHandle = MonitorFromWindow(helper.Handle, MONITOR_DEFAULTTONEAREST);

          MONITORINFOEX monitorInfo = new MONITORINFOEX();
          // cbSize must hold the marshalled size before the call so GetMonitorInfo knows which
          // structure it fills. The result is not checked, so on failure rcMonitor stays all zero
          // and the size returned is 0 by 0.
          monitorInfo.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(monitorInfo);
          WindowHelper.GetMonitorInfo(new System.Runtime.InteropServices.HandleRef(window, monitorHandle), monitorInfo);
          
          var source = System.Windows.Interop.HwndSource.FromHwnd(helper.Handle);
          if (source == null)
            return resolution;

          if (source.CompositionTarget == null)
            return resolution;

          // TransformFromDevice converts device pixels to WPF units at this window's scaling. For
          // example, a 2560 by 1440 monitor at 150% gives about 1706.67 by 960.
          var matrix = source.CompositionTarget.TransformFromDevice;
          // rcMonitor holds the whole monitor's bounds, taskbar area included.
          RECT rcMonitor = monitorInfo.rcMonitor;
          var screenPixelSize = matrix.Transform(new System.Windows.Point(rcMonitor.Right - rcMonitor.Left, rcMonitor.Bottom - rcMonitor.Top));

          resolution.Width = screenPixelSize.X;
          resolution.Height = screenPixelSize.Y;

          return resolution;
        }
    }
}
