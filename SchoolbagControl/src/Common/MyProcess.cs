/*
 * Finds a process's main window by walking all top-level windows with the Win32 EnumWindows call.
 * GetMainWindowHandle stores the target process id in a field. The callback compares each window's
 * owning process with that id and accepts a window that has no owner and is visible. It writes the
 * match to mainWindowHandle and stops enumerating.
 */
using System;
using System.Runtime.InteropServices;

namespace SchoolbagControl.Common
{
    public class MyProcess
    {
        /// <summary>
        /// Set after the first search. While it is true, GetMainWindowHandle returns the stored
        /// handle without enumerating again, and that handle stays IntPtr.Zero if no window
        /// matched.
        /// </summary>
        private bool haveMainWindow;
        private int processId;

        private IntPtr mainWindowHandle = IntPtr.Zero;

        [DllImport("User32.dll ", EntryPoint = "FindWindowEx")]
        public static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childe, string strclass, string FrmText);
        [DllImport("User32.dll ", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hwad, int wMsg, int lParam, int wParam);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool EnumWindows(EnumThreadWindowsCallback callback,IntPtr extraData);
        public delegate bool EnumThreadWindowsCallback(IntPtr hWnd,IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(HandleRef handle, out int processId);   
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetWindow(HandleRef hWnd, int uCmd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool IsWindowVisible(HandleRef hWnd);  

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(String lp1, String lp2);

        public IntPtr GetMainWindowHandle(int processId)
        {
            if (!haveMainWindow)   
            {   
                mainWindowHandle = IntPtr.Zero;   
                this.processId = processId;  
                EnumThreadWindowsCallback callback =new EnumThreadWindowsCallback(EnumWindowsCallback);  
                EnumWindows(callback, IntPtr.Zero);   
                // Keeps the delegate reachable until EnumWindows returns, so the collector cannot
                // reclaim it while native code is still calling back through it.
                GC.KeepAlive(callback);  
                haveMainWindow = true; 
            }   
            return mainWindowHandle;   
        }   
        private bool EnumWindowsCallback(IntPtr handle,IntPtr extraParameter)   
        {   
            int num;   
            GetWindowThreadProcessId(new HandleRef(this, handle), out num);   
            if ((num == processId) && IsMainWindow(handle))   
            {   
                mainWindowHandle = handle;   
                // Returning false tells EnumWindows to stop, so the first matching window in
                // enumeration order is kept.
                return false;   
             }   
            return true;   
        }   
        private bool IsMainWindow(IntPtr handle)   
        {   
            // GetWindow with command 4 asks for the owner window, so only an unowned window that
            // is also visible counts as the main window.
            return ((GetWindow(new HandleRef(this, handle), 4) == IntPtr.Zero)  && IsWindowVisible(new HandleRef(this, handle)));   
         }
    }

  
}
