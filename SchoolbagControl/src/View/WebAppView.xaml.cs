/*
 * Code-behind for a window that hosts a web app through the CurEWB browser field and shows in the
 * taskbar. WndProc, written with the HwndSourceHook signature, answers WM_NCHITTEST for a
 * borderless window: it reports corner zones and edge strips as resize areas, and every other
 * point as the caption, so the window can be resized at its border and dragged from anywhere else.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using SchoolbagControl.Model.Data;
using SchoolbagControl.ViewModel;
using System.Windows.Interop;


namespace SchoolbagControl.View
{
    /// <summary>
    /// WebAppView.xaml 的交互逻辑
    /// </summary>
    public partial class WebAppView
    {
        #region foromanticWin
        /// <summary>
        /// 枚举鼠标当前的位置
        /// </summary>
        public enum HitTest
        {
            /// <summary>
            /// Win32 hit-test codes; several names are aliases with the same value, for example
            /// HTSIZE equals HTGROWBOX.
            /// </summary>
            HTERROR = (-2),
            HTTRANSPARENT = (-1),
            HTNOWHERE = 0,
            HTCLIENT = 1,
            HTCAPTION = 2,
            HTSYSMENU = 3,
            HTGROWBOX = 4,
            HTSIZE = HTGROWBOX,
            HTMENU = 5,
            HTHSCROLL = 6,
            HTVSCROLL = 7,
            HTMINBUTTON = 8,
            HTMAXBUTTON = 9,
            HTLEFT = 10,
            HTRIGHT = 11,
            HTTOP = 12,
            HTTOPLEFT = 13,
            HTTOPRIGHT = 14,
            HTBOTTOM = 15,
            HTBOTTOMLEFT = 16,
            HTBOTTOMRIGHT = 17,
            HTBORDER = 18,
            HTREDUCE = HTMINBUTTON,
            HTZOOM = HTMAXBUTTON,
            HTSIZEFIRST = HTLEFT,
            HTSIZELAST = HTBOTTOMRIGHT,
            HTOBJECT = 19,
            HTCLOSE = 20,
            HTHELP = 21
        }

        /// <summary>
        /// Win32 message id for the non-client hit test that Windows sends to ask what part of the
        /// window lies under the cursor.
        /// </summary>
        private const int WM_NCHITTEST = 0x84;

        //重写窗口消息，使拖动边框大小功能生效
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_NCHITTEST:
                    // lParam packs signed screen coordinates in device pixels, with X in the low 16 bits and Y in the high
                    // 16 bits, so they are converted to device-independent units before comparing with Left and Top.
                    mousePoint.X = (short)(lParam.ToInt32() & 0xFFFF);
                    // The short casts keep negative coordinates, which appear on monitors left of
                    // or above the primary one.
                    mousePoint.Y = (short)((lParam.ToInt32() >> 16) & 0xFFFF);
                    // Converting to device-independent units makes the comparison with Left, Top,
                    // ActualWidth and ActualHeight correct at display scaling above 100%.
                    mousePoint = HwndSource.FromHwnd(hwnd).CompositionTarget.TransformFromDevice.Transform(mousePoint);

                    // The four corners are tested before the edges, and corners use the wider
                    // 12-unit zone; a point 10 units from the left and 3 from the top returns
                    // HTTOPLEFT, not HTLEFT.
                    if (mousePoint.Y - this.Top <= agWidth && mousePoint.X - this.Left <= agWidth)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTTOPLEFT);
                    }
                    else if (this.ActualHeight + this.Top - mousePoint.Y <= agWidth && mousePoint.X - this.Left <= agWidth)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTBOTTOMLEFT);
                    }
                    else if (mousePoint.Y - this.Top <= agWidth && this.ActualWidth + this.Left - mousePoint.X <= agWidth)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTTOPRIGHT);
                    }
                    else if (this.ActualWidth + this.Left - mousePoint.X <= agWidth && this.ActualHeight + this.Top - mousePoint.Y <= agWidth)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTBOTTOMRIGHT);
                    }
                    else if (mousePoint.X - this.Left <= bThickness)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTLEFT);
                    }
                    else if (this.ActualWidth + this.Left - mousePoint.X <= bThickness)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTRIGHT);
                    }
                    else if (mousePoint.Y - this.Top <= bThickness)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTTOP);
                    }
                    else if (this.ActualHeight + this.Top - mousePoint.Y <= bThickness)
                    {
                        handled = true;
                        return new IntPtr((int)HitTest.HTBOTTOM);
                    }
                    else
                    {
                        // The caption code makes Windows treat any inner point as the title bar,
                        // so pressing and dragging anywhere in the window moves it.
                        handled = true;
                        return new IntPtr((int)HitTest.HTCAPTION);
                    }
            }
            // Other messages return zero with handled left unchanged, so default processing
            // continues.
            return IntPtr.Zero;
        }
        /// <summary>
        /// Scratch point overwritten on every hit test; it keeps no state between messages.
        /// </summary>
        private Point mousePoint = new Point();
        /// <summary>
        /// Both thresholds are in device-independent units, because they are compared after the
        /// point has been transformed from device pixels.
        /// </summary>
        private readonly int agWidth = 12;//斜角宽度
        private readonly int bThickness = 4;//边框厚度

        #endregion

        /// <summary>
        /// 当前Browser
        /// </summary>
        public SchoolbagControl.Common.webbrowser.ExtendedWebBrowser CurEWB;

        /// <summary>
        /// Builds the XAML content and forces ShowInTaskbar to true regardless of what the markup
        /// sets.
        /// </summary>
        public WebAppView()
        {
            InitializeComponent();
            this.ShowInTaskbar = true;
        }

    }
}
