/*
 * Keeps a borderless window from covering the taskbar when maximized by making it fill only the
 * work area of its monitor. RepairWpfWindowFullScreenBehavior has to be called before the window's
 * handle is created, because it waits for SourceInitialized to attach WindowProc as a hook on the
 * window's HwndSource. From then on, every WM_GETMINMAXINFO the window receives has its maximized
 * position and size replaced with the work-area rectangle of the nearest monitor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace SchoolbagControl.View
{
    /// <summary>
    /// A window with WindowStyle None covers the taskbar when maximized. This hooks
    /// WM_GETMINMAXINFO so the maximized size is the work area of the window's monitor.
    /// </summary>
    public static class FullScreenManager
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 0x00000002;

        public static void RepairWpfWindowFullScreenBehavior(Window wpfWindow)
        {
            if (wpfWindow == null) return;
            wpfWindow.SourceInitialized += delegate
            {
                IntPtr handle = new WindowInteropHelper(wpfWindow).Handle;
                HwndSource source = HwndSource.FromHwnd(handle);
                if (source != null) source.AddHook(WindowProc);
            };
        }

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                if (monitor != IntPtr.Zero)
                {
                    MONITORINFO info = new MONITORINFO();
                    // cbSize has to be set before GetMonitorInfo runs, because the call uses it to
                    // tell which structure size it was given.
                    info.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
                    GetMonitorInfo(monitor, ref info);
                    RECT work = info.rcWork, area = info.rcMonitor;
                    // The position is measured from the monitor's top-left corner. For example, a
                    // 1920x1080 monitor at (0,0) with a 40-pixel taskbar along the top has a work
                    // area of (0,40,1920,1080), which gives a maximized position of (0,40) and a
                    // size of 1920x1040.
                    mmi.ptMaxPosition.x = Math.Abs(work.left - area.left);
                    mmi.ptMaxPosition.y = Math.Abs(work.top - area.top);
                    mmi.ptMaxSize.x = Math.Abs(work.right - work.left);
                    mmi.ptMaxSize.y = Math.Abs(work.bottom - work.top);
                }
                // The struct is written back even when no monitor was found, and in that case its
                // values are unchanged. Setting handled stops WPF from processing the message any
                // further, and the zero returned is the result the message expects.
                Marshal.StructureToPtr(mmi, lParam, true);
                handled = true;
            }
            return IntPtr.Zero;
        }

        [DllImport("user32")]
        private static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        [DllImport("user32")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int x; public int y; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int left, top, right, bottom; }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }
    }
}
