/*
 * Extends the WinForms WebBrowser with BeforeNavigate and BeforeNewWindow events whose handlers
 * can cancel the action. CreateSink attaches a second COM event sink to the browser's
 * DWebBrowserEvents2 connection point, alongside the base sink, and DetachSink disconnects it. The
 * sink forwards each COM event to OnBeforeNavigate or OnBeforeNewWindow. These raise the managed
 * event and copy e.Cancel back into the COM out parameter that the browser reads. CancelEventArgs
 * starts with Cancel false, so navigation proceeds unless a handler sets it.
 */
using System;  
using System.ComponentModel;  
using System.Runtime.InteropServices;  
using System.Windows.Forms;  
  
namespace SchoolbagControl.Common.webbrowser
{

    /// <summary>
    /// A new window reaches handlers through BeforeNewWindow, whether the browser fires NewWindow2
    /// or NewWindow3.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {

        #region Events Sink  

        #region Event Handler List  
        /// <summary>  
        /// Event that is triggered before the webpage is forwarded.You can operate through the EventArgs and decide whether to cancel the event.  
        /// </summary>  
        public event EventHandler<WebBrowserExtendedNavigatingEventArgs> BeforeNavigate;

        /// <summary>  
        /// Event that is triggered before the new window is opened.You can operate through the EventArgs and decide whether to cancel the event.  
        /// </summary>  
        public event EventHandler<WebBrowserExtendedNavigatingEventArgs> BeforeNewWindow;
        #endregion

        #region Beta  
        /// <summary>
        /// The managed reference keeps the sink object alive for as long as this browser is.
        /// </summary>
        WebBrowserExtendedEvents events;
        /// <summary>
        /// The cookie is the only handle for disconnecting the sink, and DetachSink clears it.
        /// </summary>
        AxHost.ConnectionPointCookie cookie;
        
        #endregion

        #region Event Handler Tigger  
        /// <summary>  
        /// Method for triggering a BeforeNavigate event.  
        /// </summary>  
        protected void OnBeforeNavigate(string url, string frame, out bool cancel)
        {
            //Default as Canceled  
            cancel = true;
            // cancel is preset to true, so if creating the args throws, the navigation stays
            // cancelled.
            WebBrowserExtendedNavigatingEventArgs e = null;
            try
            {
                //throw event by using EventArgs which has all params  
                e = new WebBrowserExtendedNavigatingEventArgs(url, frame);
                // With no subscribers, e.Cancel keeps its default of false and the navigation goes
                // ahead.
                if (BeforeNavigate != null)
                    BeforeNavigate(this, e);
            }
            catch
            {
            }

            // If a handler throws, the exception is swallowed and whatever Cancel value was set
            // before the throw still applies.
            if (e != null)
                cancel = e.Cancel;
        }
        /// <summary>  
        /// Method for triggering a BeforeNewWindow event.  
        /// </summary>  
        protected void OnBeforeNewWindow(string url, out bool cancel)
        {
            //Default as Canceled  
            cancel = true;
            // The same rules apply as for navigation, except that no frame name is passed, so
            // Frame is null.
            WebBrowserExtendedNavigatingEventArgs e = null;
            try
            {
                //throw event by using EventArgs which has all params  
                e = new WebBrowserExtendedNavigatingEventArgs(url, null);
                if (BeforeNewWindow != null)
                    BeforeNewWindow(this, e);
            }
            catch
            { }
            // The value written here reaches the browser through the COM ref bool of NewWindow2 or
            // NewWindow3.
            if (e != null)
                cancel = e.Cancel;
        }
        #endregion

        #region Override Control Methods  
        /// <summary>
        /// WebBrowser calls this when its ActiveX instance exists, so ActiveXInstance is ready to
        /// supply the connection point.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                base.CreateSink();
                events = new WebBrowserExtendedEvents(this);
                // Connecting through the DWebBrowserEvents2 type makes the browser call the sink's
                // methods for that interface. If connecting throws, cookie stays null.
                cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, events, typeof(DWebBrowserEvents2));
            }
            catch { }
        }

        protected override void DetachSink()
        {
            try
            {
                base.DetachSink();
                // The null check lets DetachSink run safely after a CreateSink that failed or was
                // never called.
                if (cookie != null)
                {
                    cookie.Disconnect();
                    cookie = null;
                }
            }
            catch { }
        }
        #endregion

        #endregion

        #region DWebBrowserEvents2 WebBrowserExtendedEvents  
        /// <summary>  
        /// 接口的词典事件处理，这里我们只是选择了两个（在上次写的基础上增加了新窗口创建事件）  
        /// </summary>  
        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"),  
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),  
        TypeLibType(TypeLibTypeFlags.FHidden)]  
        public interface DWebBrowserEvents2  
        {  
            /// <summary>
            /// COM invokes these methods by dispatch ID through IDispatch, so the DispId values,
            /// not the method names, decide which event reaches which method.
            /// </summary>
            [DispId(250)]  
            void BeforeNavigate2(  
                [In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,  
                [In] ref object URL,  
                [In] ref object flags,  
                [In] ref object targetFrameName,  
                [In] ref object postData,  
                [In] ref object headers,  
                [In, Out] ref bool cancel);  
  
            [DispId(251)]  
            void NewWindow2(  
                [In, MarshalAs(UnmanagedType.IDispatch)] ref object pDisp,  
                [In, Out] ref bool Cancel,  
                [In] ref object flags,  
                [In] ref object URLContext,  
                [In] ref object URL);  
  
            [DispId(273)]  
            void NewWindow3(  
                [In, MarshalAs(UnmanagedType.IDispatch)] object pDisp,  
                [In, Out] ref bool cancel,  
                [In] ref object flags,  
                [In] ref object URLContext,  
                [In] ref object URL);  
        }  
        #endregion  

        #region Sink For Event Handler 
        /// <summary>
        /// Deriving from StandardOleMarshalObject makes COM use standard marshaling for the sink
        /// instead of the free-threaded marshaler.
        /// </summary>
        class WebBrowserExtendedEvents : StandardOleMarshalObject,DWebBrowserEvents2
        {
            ExtendedWebBrowser Browser;
            public WebBrowserExtendedEvents(ExtendedWebBrowser browser)
            {
                this.Browser = browser;
            }

            #region implementation of DWebBrowserEvents2  
            /// <summary>  
            /// 实现网页每次发生的 forwarding 事件  
            /// </summary>  
            /// <param name="pDisp"></param>  
            /// <param name="URL">网页链接地址，对应EventArgs.URL</param>  
            /// <param name="flags"></param>  
            /// <param name="targetFrameName">对应EventArgs.Frame</param>  
            /// <param name="postData"></param>  
            /// <param name="headers"></param>  
            /// <param name="cancel">对应EventArgs.Cancel</param>  
            public void BeforeNavigate2(  
              object pDisp,
              ref object URL,
              ref object flags,
              ref object targetFrameName,
              ref object postData,
              ref object headers,
              ref bool cancel)
            {

                // URL and frame arrive as boxed strings, so the casts unwrap them, and a null
                // frame stays null. The out argument writes straight into the browser's cancel
                // flag.
                Browser.OnBeforeNavigate((string)URL, (string)targetFrameName, out cancel);
            }
            public void NewWindow2(
              ref object pDisp,
              ref bool Cancel,
              ref object flags,
              ref object URLContext,
              ref object URL)
            {
                // Only the URL is forwarded; flags and the URL context are ignored.
                Browser.OnBeforeNewWindow((string)URL, out Cancel);
            }
            public void NewWindow3(
              object pDisp,
              ref bool cancel,
              ref object flags,
              ref object URLContext,
              ref object URL)
            {
                // NewWindow3 goes through the same handler, so subscribers cannot tell which of
                // the two events fired.
                Browser.OnBeforeNewWindow((string)URL, out cancel);
            }
            #endregion
        }  
        #endregion  
    }



    /// <summary>  
    /// EventArgs is Custom for Extended WebBrowser  
    /// </summary>  
    public class WebBrowserExtendedNavigatingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The values are set once in the constructor and exposed read-only. Only Cancel, inherited
        /// from CancelEventArgs, can change.
        /// </summary>
        private string _Url = null;
        private string _Frame = null;
        public string Url { get { return _Url; } }
        public string Frame { get { return _Frame; } }

        public WebBrowserExtendedNavigatingEventArgs(string url, string frame)
        {
            _Url = url;
            _Frame = frame;
        }
    }
}
