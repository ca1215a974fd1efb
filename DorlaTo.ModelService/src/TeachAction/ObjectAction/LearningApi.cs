/*
 * Declares the native calls and Windows message constants used to drive a chemistry editing window
 * from a native library and to send text to Win32 controls. SendMessage has three overloads,
 * taking an integer, an ANSI string or a SENDDATASTRUCT as lParam. The library functions create,
 * destroy, command, open and save a document window by its handle. GetFocusedControl maps the
 * focused native window back to a WinForms control, and MAKELPARAM packs two 16-bit values into
 * one message parameter.
 */
using System;
using System.Runtime.InteropServices;
using DorlaTo.Model.ServerModel;
using System.Windows.Forms;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    /// <summary>
    /// 类描述：化学组件及窗口消息接口
    /// </summary>
    public class LearningApi
    {
        //windows消息
        public const int USER = 0x0400;
        /// <summary>
        /// 1125 equals USER, 0x0400 or 1024, plus 101, which places it in the application-defined
        /// message range.
        /// </summary>
        public const int WM_UInsertSymbol = 1125;

        // dll的位置要求：和管理非托管资源中的dll一样

        private const string dllName = "dscif.dll"; // 动态链接库的名称   

        // 分别用于设置非字符串，参数，字符串和结构参数的消息
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        /// <summary>
        /// Marshals lParam as an ANSI string, as TableObjectAction does when it sends EM_REPLACESEL
        /// to replace a control's selection.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, [MarshalAs(UnmanagedType.LPStr)] string lParam);
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, ref SENDDATASTRUCT lParam);

        // 移动窗体和改变窗体大小
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
        //创建窗口（最后两个创建，参数、风格函数接口）
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr DscIF_CreateDocument(IntPtr hwndParent, RECT rcWnd, uint dwStyle, uint dwExStyle);
        //界面销毁 
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DscIF_DestroyDocument(IntPtr hwnd);
        /// <summary>
        /// Like the other library imports, these use Cdecl, which must match how the library
        /// exports them, or the stack is left unbalanced.
        /// </summary>
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DscIF_OnCommand(IntPtr hwnd, uint nCmdID, uint wParam, uint lParam);
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DscIF_GetCommandState(IntPtr hwnd, uint nCmdID);
        //打开、保存
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DscIF_SaveDocument(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string szFileName);
        /// <summary>
        /// File names go to the library as UTF-16 strings through LPWStr, while the string overload
        /// of SendMessage uses ANSI.
        /// </summary>
        [DllImport("dscif.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint DscIF_OpenDocument(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string szFileName);
        //焦点
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetFocus();

        //通用样式宏
        public static readonly uint WS_CHILD = 0x40000000;
        public static readonly uint WS_VISIBLE = 0x10000000;
        public static readonly uint WS_BORDER = 0x00800000;
        public static readonly uint WS_VSCROLL = 0x00200000;
        public static readonly uint WS_HSCROLL = 0x00100000;
        public static readonly uint WS_TABSTOP = 0x00010000;
        public static readonly uint WS_CLIPCHILDREN = 0x02000000;

        //消息接收事件
        public static readonly int WM_MOUSEMOVE = 0x0200;
        public static readonly int WM_LBUTTONDOWN = 0x0201;
        public static readonly int WM_LBUTTONUP = 0x0202;
        //消息发送事件
        public static readonly int WM_SETTEXT = 0x000C;
        public static readonly int EM_REPLACESEL = 0x00C2;
        /// <summary>
        /// Unlike the constants around them, WM_SETCURSOR and WM_KILLFOCUS are plain static fields
        /// and can be reassigned.
        /// </summary>
        public static int WM_SETCURSOR = 0x0020;
        public static int WM_KILLFOCUS = 0x0008;
        //化学组件命令
        public static readonly int DC_CreateChemistry40001 = 40001;

        /// <summary>
        /// Puts wHigh in the upper 16 bits and wLow in the lower: wLow 10 and wHigh 2 give 2 *
        /// 65536 + 10 = 131082, or 0x0002000A.
        /// </summary>
        public static uint MAKELPARAM(UInt16 wLow, UInt16 wHigh)
        {
            return (UInt32)wHigh * 65536 + wLow;
        }
        /// <summary>
        /// 获取当前获得焦点的控件
        /// </summary>
        /// <returns></returns>
        public static Control GetFocusedControl()
        {
            // Returns null when no window of the calling thread has focus, and also when the
            // focused handle is not a WinForms control.
            Control control = null;
            IntPtr focusedHWnd = GetFocus();
            if (focusedHWnd != IntPtr.Zero)
                control = Control.FromHandle(focusedHWnd);
            return control;
        }

        /// <summary>
        /// Sequential layout with Pack = 1 keeps the four ints in left, top, right, bottom order
        /// with no padding when passed by value to DscIF_CreateDocument.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
