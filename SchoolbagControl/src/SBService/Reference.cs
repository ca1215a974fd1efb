// Web-service proxy for ResourceDic.asmx, in the layout "Add Web Reference" generates, written
// back from its callers (the operations they call and the messages they read and fill).
namespace SchoolbagControl.SBService {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.Web.Services.WebServiceBindingAttribute(Name="ResourceDicSoap", Namespace="http://tempuri.org/")]
    public partial class ResourceDic : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Each SendOrPostCallback field holds the completion delegate for one operation; it stays
        /// null until the first Async call of that operation creates it, and every later call
        /// reuses it.
        /// </summary>
        private System.Threading.SendOrPostCallback SendMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback MsgGetShareOperationCompleted;
        
        /// <summary>
        /// GetNewBBord and GetMoreBBord keep separate callbacks and events, so calls to both can be
        /// in flight and each result reaches its own event.
        /// </summary>
        private System.Threading.SendOrPostCallback GetNewBBordOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMoreBBordOperationCompleted;
        
        private System.Threading.SendOrPostCallback DelBBordOperationCompleted;
        
        /// <summary>
        /// The three message reads keep separate callbacks, so a GetMoreMess reply is never
        /// delivered to a GetMoreUnReadMess or GetUnreadMessCount subscriber.
        /// </summary>
        private System.Threading.SendOrPostCallback GetMoreMessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetMoreUnReadMessOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetUnreadMessCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback ReadMessageOperationCompleted;
        
        private System.Threading.SendOrPostCallback DelMessageOperationCompleted;
        
        /// <summary>
        /// Homework fetch, delete and send each have their own callback, matching the three
        /// separate events that IHomeWork declares.
        /// </summary>
        private System.Threading.SendOrPostCallback GetHomeWorkOperationCompleted;
        
        private System.Threading.SendOrPostCallback DelHomeWorkOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendHomeWorkOperationCompleted;
        
        /// <summary>
        /// SyncToClient and SyncToService are separate entries, so a read and a write of syllabus
        /// data report through different events.
        /// </summary>
        private System.Threading.SendOrPostCallback SyncToClientOperationCompleted;
        
        private System.Threading.SendOrPostCallback SyncToServiceOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback SearchAppOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetShareBlackboardOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetStudentsByClsIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetTeacher_ClassOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetShareOperationCompleted;
        
        /// <summary>
        /// False only while default credentials were switched on by the constructor because the URL
        /// was local; any set through the UseDefaultCredentials property, or a non-local starting
        /// URL, makes it true, after which the Url setter leaves credentials alone.
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <summary>
        /// Builds the proxy against the address stored in the application settings, then switches
        /// on default credentials when that address is local.
        /// </summary>
        public ResourceDic() {
            // Runs the hiding Url setter while base.Url is still null, so
            // IsLocalFileSystemWebService returns false inside it and the setter only assigns.
            this.Url = global::SchoolbagControl.Properties.Settings.Default.SchoolbagControl_SBService_ResourceDic;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                // This runs the UseDefaultCredentials setter, which sets the flag to true; the
                // next line has to come after it so the choice is recorded as implicit again.
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                // A non-local starting address counts as an explicit choice, so later Url changes
                // never touch UseDefaultCredentials.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <summary>
        /// Declared with new, so this logic runs only through a ResourceDic-typed reference; a
        /// SoapHttpClientProtocol-typed reference reaches the base property directly.
        /// </summary>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                // All three tests must hold, and the && chain stops at the first false one: the
                // old URL is local, default credentials came only from the constructor, and the
                // new URL is not local. Example: moving from localhost on port 8080 to another
                // host turns default credentials off, while moving to localhost on port 9090 keeps
                // them on.
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    // Writes the base property, not this one, so the flag stays false.
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        /// <summary>
        /// Also hides the base member; any set from outside records the choice as explicit so the
        /// Url setter stops adjusting credentials.
        /// </summary>
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                // Set after the base write; the constructor puts it back to false right after its
                // own assignment.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <summary>
        /// Each Completed event is raised only from its matching On...OperationCompleted method,
        /// once per finished Async call; attach handlers before starting the call, because a
        /// completion that finds no subscriber is discarded.
        /// </summary>
        public event SendMessageCompletedEventHandler SendMessageCompleted;
        
        public event MsgGetShareCompletedEventHandler MsgGetShareCompleted;
        
        public event GetNewBBordCompletedEventHandler GetNewBBordCompleted;
        
        public event GetMoreBBordCompletedEventHandler GetMoreBBordCompleted;
        
        public event DelBBordCompletedEventHandler DelBBordCompleted;
        
        /// <summary>
        /// Several concurrent GetMoreMessAsync calls all report through this one event, so only the
        /// userState passed to each call tells them apart.
        /// </summary>
        public event GetMoreMessCompletedEventHandler GetMoreMessCompleted;
        
        public event GetMoreUnReadMessCompletedEventHandler GetMoreUnReadMessCompleted;
        
        public event GetUnreadMessCountCompletedEventHandler GetUnreadMessCountCompleted;
        
        public event ReadMessageCompletedEventHandler ReadMessageCompleted;
        
        public event DelMessageCompletedEventHandler DelMessageCompleted;
        
        /// <summary>
        /// Raised for GetHomeWorkAsync only; deletes and sends report through DelHomeWorkCompleted
        /// and SendHomeWorkCompleted.
        /// </summary>
        public event GetHomeWorkCompletedEventHandler GetHomeWorkCompleted;
        
        public event DelHomeWorkCompletedEventHandler DelHomeWorkCompleted;
        
        public event SendHomeWorkCompletedEventHandler SendHomeWorkCompleted;
        
        public event SyncToClientCompletedEventHandler SyncToClientCompleted;
        
        public event SyncToServiceCompletedEventHandler SyncToServiceCompleted;
        
        /// <summary>
        /// Login reports a string result through this event; nothing in this class reads it or
        /// stores it.
        /// </summary>
        public event LoginCompletedEventHandler LoginCompleted;
        
        public event SearchAppCompletedEventHandler SearchAppCompleted;
        
        public event GetShareBlackboardCompletedEventHandler GetShareBlackboardCompleted;
        
        public event GetStudentsByClsIDCompletedEventHandler GetStudentsByClsIDCompleted;
        
        public event GetTeacher_ClassCompletedEventHandler GetTeacher_ClassCompleted;
        
        public event GetShareCompletedEventHandler GetShareCompleted;
        
        /// <summary>
        /// The first argument is the SOAPAction value; Literal with Wrapped means the body is one
        /// element named after the operation in the RequestNamespace, holding one child element per
        /// parameter, each named by the C# parameter name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SendMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsgResponse_SendMessage SendMessage(MsgRequest_SendMessage request) {
            // Invoke finds this method's metadata by the name string, serializes the object array
            // position by position against its parameters, and blocks until the reply arrives; a
            // SOAP fault surfaces as SoapException and a transport failure or Timeout as
            // WebException.
            object[] results = this.Invoke("SendMessage", new object[] {
                        request});
            // Invoke puts the return value at index 0, followed by any out or ref values; this
            // operation has none.
            return ((MsgResponse_SendMessage)(results[0]));
        }
        
        /// <summary>
        /// Passes null as userState, so the completed args report a null UserState and the call
        /// cannot be told apart from other null-state calls of the same operation.
        /// </summary>
        public void SendMessageAsync(MsgRequest_SendMessage request) {
            this.SendMessageAsync(request, null);
        }
        
        public void SendMessageAsync(MsgRequest_SendMessage request, object userState) {
            // The delegate is built on first use and kept in the field; it wraps
            // OnSendMessageOperationCompleted, which turns the raw result into typed args.
            if ((this.SendMessageOperationCompleted == null)) {
                this.SendMessageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendMessageOperationCompleted);
            }
            // Returns at once; the request runs in the background and the callback is posted back
            // through the SynchronizationContext current at this call, such as the UI thread.
            this.InvokeAsync("SendMessage", new object[] {
                        request}, this.SendMessageOperationCompleted, userState);
        }
        
        /// <summary>
        /// arg is the InvokeCompletedEventArgs the framework produces; when no handler is attached,
        /// the result, error or cancellation is dropped without notice.
        /// </summary>
        private void OnSendMessageOperationCompleted(object arg) {
            if ((this.SendMessageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState pass through unchanged, with this proxy
                // as sender; reading Result later rethrows any error.
                this.SendMessageCompleted(this, new SendMessageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends one Msg_GetShareRequeest, which carries PageIndex and PageSize, and receives one
        /// Msg_ReusltGetShare.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/MsgGetShare", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltGetShare MsgGetShare(Msg_GetShareRequeest request) {
            // The synchronous form holds the calling thread for the whole round trip, so called
            // from a UI thread the interface stops responding until the reply or timeout.
            object[] results = this.Invoke("MsgGetShare", new object[] {
                        request});
            return ((Msg_ReusltGetShare)(results[0]));
        }
        
        /// <summary>
        /// Convenience overload for callers that do not need to tell concurrent MsgGetShare calls
        /// apart in the handler.
        /// </summary>
        public void MsgGetShareAsync(Msg_GetShareRequeest request) {
            this.MsgGetShareAsync(request, null);
        }
        
        public void MsgGetShareAsync(Msg_GetShareRequeest request, object userState) {
            if ((this.MsgGetShareOperationCompleted == null)) {
                this.MsgGetShareOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMsgGetShareOperationCompleted);
            }
            this.InvokeAsync("MsgGetShare", new object[] {
                        request}, this.MsgGetShareOperationCompleted, userState);
        }
        
        private void OnMsgGetShareOperationCompleted(object arg) {
            if ((this.MsgGetShareCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Wraps the values in MsgGetShareCompletedEventArgs, whose Result is typed as
                // Msg_ReusltGetShare.
                this.MsgGetShareCompleted(this, new MsgGetShareCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// GetNewBBord and GetMoreBBord differ only in request type; both return Msg_ReusltBBord,
        /// so their completed args expose the same Result type.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetNewBBord", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltBBord GetNewBBord(Msg_NewBBordRequest request) {
            // The string must stay equal to the C# method name, because Invoke looks the method up
            // by it; renaming one without the other breaks the call at run time, not at compile
            // time.
            object[] results = this.Invoke("GetNewBBord", new object[] {
                        request});
            return ((Msg_ReusltBBord)(results[0]));
        }
        
        public void GetNewBBordAsync(Msg_NewBBordRequest request) {
            this.GetNewBBordAsync(request, null);
        }
        
        public void GetNewBBordAsync(Msg_NewBBordRequest request, object userState) {
            if ((this.GetNewBBordOperationCompleted == null)) {
                this.GetNewBBordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNewBBordOperationCompleted);
            }
            this.InvokeAsync("GetNewBBord", new object[] {
                        request}, this.GetNewBBordOperationCompleted, userState);
        }
        
        private void OnGetNewBBordOperationCompleted(object arg) {
            if ((this.GetNewBBordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNewBBordCompleted(this, new GetNewBBordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes Msg_MoreBBordRequest, whose BID and Rows fields mirror those of
        /// Msg_NewBBordRequest.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMoreBBord", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltBBord GetMoreBBord(Msg_MoreBBordRequest request) {
            object[] results = this.Invoke("GetMoreBBord", new object[] {
                        request});
            return ((Msg_ReusltBBord)(results[0]));
        }
        
        public void GetMoreBBordAsync(Msg_MoreBBordRequest request) {
            this.GetMoreBBordAsync(request, null);
        }
        
        public void GetMoreBBordAsync(Msg_MoreBBordRequest request, object userState) {
            if ((this.GetMoreBBordOperationCompleted == null)) {
                this.GetMoreBBordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMoreBBordOperationCompleted);
            }
            this.InvokeAsync("GetMoreBBord", new object[] {
                        request}, this.GetMoreBBordOperationCompleted, userState);
        }
        
        private void OnGetMoreBBordOperationCompleted(object arg) {
            if ((this.GetMoreBBordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMoreBBordCompleted(this, new GetMoreBBordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends MsgRequest_DelBBord, the type IBlackboard.DeleteBord accepts, and returns a reply
        /// holding only a Header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DelBBord", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsgResponse_DelBBord DelBBord(MsgRequest_DelBBord request) {
            object[] results = this.Invoke("DelBBord", new object[] {
                        request});
            return ((MsgResponse_DelBBord)(results[0]));
        }
        
        public void DelBBordAsync(MsgRequest_DelBBord request) {
            this.DelBBordAsync(request, null);
        }
        
        public void DelBBordAsync(MsgRequest_DelBBord request, object userState) {
            if ((this.DelBBordOperationCompleted == null)) {
                this.DelBBordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDelBBordOperationCompleted);
            }
            this.InvokeAsync("DelBBord", new object[] {
                        request}, this.DelBBordOperationCompleted, userState);
        }
        
        private void OnDelBBordOperationCompleted(object arg) {
            if ((this.DelBBordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DelBBordCompleted(this, new DelBBordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// GetMoreMess and GetMoreUnReadMess send the same Msg_MoreMsgRequeest type but return
        /// different result types, so their handlers are not interchangeable.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMoreMess", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltMoreMessage GetMoreMess(Msg_MoreMsgRequeest request) {
            object[] results = this.Invoke("GetMoreMess", new object[] {
                        request});
            return ((Msg_ReusltMoreMessage)(results[0]));
        }
        
        /// <summary>
        /// Without a userState, overlapping GetMoreMess calls raise GetMoreMessCompleted in
        /// completion order with nothing to match each reply to its request.
        /// </summary>
        public void GetMoreMessAsync(Msg_MoreMsgRequeest request) {
            this.GetMoreMessAsync(request, null);
        }
        
        public void GetMoreMessAsync(Msg_MoreMsgRequeest request, object userState) {
            if ((this.GetMoreMessOperationCompleted == null)) {
                this.GetMoreMessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMoreMessOperationCompleted);
            }
            this.InvokeAsync("GetMoreMess", new object[] {
                        request}, this.GetMoreMessOperationCompleted, userState);
        }
        
        private void OnGetMoreMessOperationCompleted(object arg) {
            if ((this.GetMoreMessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMoreMessCompleted(this, new GetMoreMessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetMoreUnReadMess", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltUnReadMessage GetMoreUnReadMess(Msg_MoreMsgRequeest request) {
            object[] results = this.Invoke("GetMoreUnReadMess", new object[] {
                        request});
            return ((Msg_ReusltUnReadMessage)(results[0]));
        }
        
        public void GetMoreUnReadMessAsync(Msg_MoreMsgRequeest request) {
            this.GetMoreUnReadMessAsync(request, null);
        }
        
        public void GetMoreUnReadMessAsync(Msg_MoreMsgRequeest request, object userState) {
            if ((this.GetMoreUnReadMessOperationCompleted == null)) {
                this.GetMoreUnReadMessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMoreUnReadMessOperationCompleted);
            }
            this.InvokeAsync("GetMoreUnReadMess", new object[] {
                        request}, this.GetMoreUnReadMessOperationCompleted, userState);
        }
        
        private void OnGetMoreUnReadMessOperationCompleted(object arg) {
            if ((this.GetMoreUnReadMessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMoreUnReadMessCompleted(this, new GetMoreUnReadMessCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Answers with a bare int, with no response Header carrying State or Message.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetUnreadMessCount", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetUnreadMessCount(Msg_CommonRequeest request) {
            object[] results = this.Invoke("GetUnreadMessCount", new object[] {
                        request});
            // The unboxing cast expects an int at index 0.
            return ((int)(results[0]));
        }
        
        public void GetUnreadMessCountAsync(Msg_CommonRequeest request) {
            this.GetUnreadMessCountAsync(request, null);
        }
        
        public void GetUnreadMessCountAsync(Msg_CommonRequeest request, object userState) {
            if ((this.GetUnreadMessCountOperationCompleted == null)) {
                this.GetUnreadMessCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetUnreadMessCountOperationCompleted);
            }
            this.InvokeAsync("GetUnreadMessCount", new object[] {
                        request}, this.GetUnreadMessCountOperationCompleted, userState);
        }
        
        private void OnGetUnreadMessCountOperationCompleted(object arg) {
            if ((this.GetUnreadMessCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetUnreadMessCountCompleted(this, new GetUnreadMessCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes two plain strings rather than a request object, so the body carries msgId and
        /// token elements directly and no MsgRequestHeader is sent.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ReadMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsgResponse_ReadMessage ReadMessage(string msgId, string token) {
            object[] results = this.Invoke("ReadMessage", new object[] {
                        msgId,
                        token});
            return ((MsgResponse_ReadMessage)(results[0]));
        }
        
        public void ReadMessageAsync(string msgId, string token) {
            this.ReadMessageAsync(msgId, token, null);
        }
        
        public void ReadMessageAsync(string msgId, string token, object userState) {
            if ((this.ReadMessageOperationCompleted == null)) {
                this.ReadMessageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReadMessageOperationCompleted);
            }
            // Packs msgId and token in the same order as the synchronous call, since InvokeAsync
            // also maps values by position.
            this.InvokeAsync("ReadMessage", new object[] {
                        msgId,
                        token}, this.ReadMessageOperationCompleted, userState);
        }
        
        private void OnReadMessageOperationCompleted(object arg) {
            if ((this.ReadMessageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReadMessageCompleted(this, new ReadMessageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DelMessage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsgResponse_DelMessages DelMessage(MsgRequest_DelMessages request) {
            object[] results = this.Invoke("DelMessage", new object[] {
                        request});
            return ((MsgResponse_DelMessages)(results[0]));
        }
        
        public void DelMessageAsync(MsgRequest_DelMessages request) {
            this.DelMessageAsync(request, null);
        }
        
        public void DelMessageAsync(MsgRequest_DelMessages request, object userState) {
            if ((this.DelMessageOperationCompleted == null)) {
                this.DelMessageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDelMessageOperationCompleted);
            }
            this.InvokeAsync("DelMessage", new object[] {
                        request}, this.DelMessageOperationCompleted, userState);
        }
        
        private void OnDelMessageOperationCompleted(object arg) {
            if ((this.DelMessageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DelMessageCompleted(this, new DelMessageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Mixes two strings and an int, and the reply is a HomeWorks object whose list sits in its
        /// HomeWork_Dic array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetHomeWork", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public HomeWorks GetHomeWork(string userId, string hwId, int rows) {
            // The order userId, hwId, rows must match the parameter order, because Invoke maps
            // values by position.
            object[] results = this.Invoke("GetHomeWork", new object[] {
                        userId,
                        hwId,
                        rows});
            return ((HomeWorks)(results[0]));
        }
        
        public void GetHomeWorkAsync(string userId, string hwId, int rows) {
            this.GetHomeWorkAsync(userId, hwId, rows, null);
        }
        
        public void GetHomeWorkAsync(string userId, string hwId, int rows, object userState) {
            if ((this.GetHomeWorkOperationCompleted == null)) {
                this.GetHomeWorkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetHomeWorkOperationCompleted);
            }
            this.InvokeAsync("GetHomeWork", new object[] {
                        userId,
                        hwId,
                        rows}, this.GetHomeWorkOperationCompleted, userState);
        }
        
        private void OnGetHomeWorkOperationCompleted(object arg) {
            if ((this.GetHomeWorkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetHomeWorkCompleted(this, new GetHomeWorkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DelHomeWork", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MsgResponse_DelHomeWork DelHomeWork(MsgRequest_DelHomeWork request) {
            object[] results = this.Invoke("DelHomeWork", new object[] {
                        request});
            return ((MsgResponse_DelHomeWork)(results[0]));
        }
        
        public void DelHomeWorkAsync(MsgRequest_DelHomeWork request) {
            this.DelHomeWorkAsync(request, null);
        }
        
        public void DelHomeWorkAsync(MsgRequest_DelHomeWork request, object userState) {
            if ((this.DelHomeWorkOperationCompleted == null)) {
                this.DelHomeWorkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDelHomeWorkOperationCompleted);
            }
            this.InvokeAsync("DelHomeWork", new object[] {
                        request}, this.DelHomeWorkOperationCompleted, userState);
        }
        
        private void OnDelHomeWorkOperationCompleted(object arg) {
            if ((this.DelHomeWorkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DelHomeWorkCompleted(this, new DelHomeWorkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Ten string parameters and an int reply; startTime and endTime are strings here, though
        /// HomeWork_Dic carries them as nullable DateTime values.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SendHomeWork", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int SendHomeWork(string userId, string userName, string token, string receivers, string title, string content, string fileId, string fileName, string startTime, string endTime) {
            // Swapping two entries in this array would send each value under the other's element
            // name with no compile error, since all ten are strings.
            object[] results = this.Invoke("SendHomeWork", new object[] {
                        userId,
                        userName,
                        token,
                        receivers,
                        title,
                        content,
                        fileId,
                        fileName,
                        startTime,
                        endTime});
            return ((int)(results[0]));
        }
        
        public void SendHomeWorkAsync(string userId, string userName, string token, string receivers, string title, string content, string fileId, string fileName, string startTime, string endTime) {
            this.SendHomeWorkAsync(userId, userName, token, receivers, title, content, fileId, fileName, startTime, endTime, null);
        }
        
        public void SendHomeWorkAsync(string userId, string userName, string token, string receivers, string title, string content, string fileId, string fileName, string startTime, string endTime, object userState) {
            if ((this.SendHomeWorkOperationCompleted == null)) {
                this.SendHomeWorkOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendHomeWorkOperationCompleted);
            }
            // The async form repeats the same ten values in the same order, followed by the
            // callback and userState.
            this.InvokeAsync("SendHomeWork", new object[] {
                        userId,
                        userName,
                        token,
                        receivers,
                        title,
                        content,
                        fileId,
                        fileName,
                        startTime,
                        endTime}, this.SendHomeWorkOperationCompleted, userState);
        }
        
        private void OnSendHomeWorkOperationCompleted(object arg) {
            if ((this.SendHomeWorkCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendHomeWorkCompleted(this, new SendHomeWorkCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a header-only Msg_SyllabusRequest and gets SyllabusInfo entries back;
        /// SyncToService below does the reverse and gets only a header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SyncToClient", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltSyllabus SyncToClient(Msg_SyllabusRequest request) {
            object[] results = this.Invoke("SyncToClient", new object[] {
                        request});
            return ((Msg_ReusltSyllabus)(results[0]));
        }
        
        public void SyncToClientAsync(Msg_SyllabusRequest request) {
            this.SyncToClientAsync(request, null);
        }
        
        public void SyncToClientAsync(Msg_SyllabusRequest request, object userState) {
            if ((this.SyncToClientOperationCompleted == null)) {
                this.SyncToClientOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSyncToClientOperationCompleted);
            }
            this.InvokeAsync("SyncToClient", new object[] {
                        request}, this.SyncToClientOperationCompleted, userState);
        }
        
        private void OnSyncToClientOperationCompleted(object arg) {
            if ((this.SyncToClientCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SyncToClientCompleted(this, new SyncToClientCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a Msg_SyllabusRequestToService holding the entries and receives
        /// Msg_ReusltSyllabusToService, which carries only a Header.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SyncToService", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Msg_ReusltSyllabusToService SyncToService(Msg_SyllabusRequestToService request) {
            object[] results = this.Invoke("SyncToService", new object[] {
                        request});
            return ((Msg_ReusltSyllabusToService)(results[0]));
        }
        
        public void SyncToServiceAsync(Msg_SyllabusRequestToService request) {
            this.SyncToServiceAsync(request, null);
        }
        
        public void SyncToServiceAsync(Msg_SyllabusRequestToService request, object userState) {
            if ((this.SyncToServiceOperationCompleted == null)) {
                this.SyncToServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSyncToServiceOperationCompleted);
            }
            this.InvokeAsync("SyncToService", new object[] {
                        request}, this.SyncToServiceOperationCompleted, userState);
        }
        
        private void OnSyncToServiceOperationCompleted(object arg) {
            if ((this.SyncToServiceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SyncToServiceCompleted(this, new SyncToServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes userId, token and version as separate strings rather than a MsgRequestHeader, and
        /// returns a plain string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Login", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Login(string userId, string token, string version) {
            object[] results = this.Invoke("Login", new object[] {
                        userId,
                        token,
                        version});
            return ((string)(results[0]));
        }
        
        public void LoginAsync(string userId, string token, string version) {
            this.LoginAsync(userId, token, version, null);
        }
        
        public void LoginAsync(string userId, string token, string version, object userState) {
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[] {
                        userId,
                        token,
                        version}, this.LoginOperationCompleted, userState);
        }
        
        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// start and rows are ints and are always serialized; keyWord and area are strings.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SearchApp", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MSG_AppInfo[] SearchApp(string keyWord, string area, int start, int rows) {
            object[] results = this.Invoke("SearchApp", new object[] {
                        keyWord,
                        area,
                        start,
                        rows});
            return ((MSG_AppInfo[])(results[0]));
        }
        
        public void SearchAppAsync(string keyWord, string area, int start, int rows) {
            this.SearchAppAsync(keyWord, area, start, rows, null);
        }
        
        public void SearchAppAsync(string keyWord, string area, int start, int rows, object userState) {
            if ((this.SearchAppOperationCompleted == null)) {
                this.SearchAppOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSearchAppOperationCompleted);
            }
            this.InvokeAsync("SearchApp", new object[] {
                        keyWord,
                        area,
                        start,
                        rows}, this.SearchAppOperationCompleted, userState);
        }
        
        private void OnSearchAppOperationCompleted(object arg) {
            if ((this.SearchAppCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SearchAppCompleted(this, new SearchAppCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Only a token is sent; the reply is a BlackboardList whose entries sit in ShareList.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetShareBlackboard", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BlackboardList GetShareBlackboard(string token) {
            object[] results = this.Invoke("GetShareBlackboard", new object[] {
                        token});
            return ((BlackboardList)(results[0]));
        }
        
        public void GetShareBlackboardAsync(string token) {
            this.GetShareBlackboardAsync(token, null);
        }
        
        public void GetShareBlackboardAsync(string token, object userState) {
            if ((this.GetShareBlackboardOperationCompleted == null)) {
                this.GetShareBlackboardOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetShareBlackboardOperationCompleted);
            }
            this.InvokeAsync("GetShareBlackboard", new object[] {
                        token}, this.GetShareBlackboardOperationCompleted, userState);
        }
        
        private void OnGetShareBlackboardOperationCompleted(object arg) {
            if ((this.GetShareBlackboardCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetShareBlackboardCompleted(this, new GetShareBlackboardCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// global:: is needed because inside SchoolbagControl.SBService the bare name Student would
        /// resolve to SBService.Student, not the SchoolbagControl.Student type this operation
        /// returns.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetStudentsByClsID", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public global::SchoolbagControl.Student[] GetStudentsByClsID(string clsId, string token) {
            object[] results = this.Invoke("GetStudentsByClsID", new object[] {
                        clsId,
                        token});
            return ((global::SchoolbagControl.Student[])(results[0]));
        }
        
        public void GetStudentsByClsIDAsync(string clsId, string token) {
            this.GetStudentsByClsIDAsync(clsId, token, null);
        }
        
        public void GetStudentsByClsIDAsync(string clsId, string token, object userState) {
            if ((this.GetStudentsByClsIDOperationCompleted == null)) {
                this.GetStudentsByClsIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetStudentsByClsIDOperationCompleted);
            }
            this.InvokeAsync("GetStudentsByClsID", new object[] {
                        clsId,
                        token}, this.GetStudentsByClsIDOperationCompleted, userState);
        }
        
        private void OnGetStudentsByClsIDOperationCompleted(object arg) {
            if ((this.GetStudentsByClsIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetStudentsByClsIDCompleted(this, new GetStudentsByClsIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes userId and token and returns Teacher_Class entries directly, with no Header around
        /// them.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetTeacher_Class", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Teacher_Class[] GetTeacher_Class(string userId, string token) {
            object[] results = this.Invoke("GetTeacher_Class", new object[] {
                        userId,
                        token});
            return ((Teacher_Class[])(results[0]));
        }
        
        public void GetTeacher_ClassAsync(string userId, string token) {
            this.GetTeacher_ClassAsync(userId, token, null);
        }
        
        public void GetTeacher_ClassAsync(string userId, string token, object userState) {
            if ((this.GetTeacher_ClassOperationCompleted == null)) {
                this.GetTeacher_ClassOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetTeacher_ClassOperationCompleted);
            }
            this.InvokeAsync("GetTeacher_Class", new object[] {
                        userId,
                        token}, this.GetTeacher_ClassOperationCompleted, userState);
        }
        
        private void OnGetTeacher_ClassOperationCompleted(object arg) {
            if ((this.GetTeacher_ClassCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetTeacher_ClassCompleted(this, new GetTeacher_ClassCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Returns a plain string array for a token, with no Header; its completed args expose the
        /// same string[].
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetShare", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetShare(string token) {
            object[] results = this.Invoke("GetShare", new object[] {
                        token});
            return ((string[])(results[0]));
        }
        
        public void GetShareAsync(string token) {
            this.GetShareAsync(token, null);
        }
        
        public void GetShareAsync(string token, object userState) {
            if ((this.GetShareOperationCompleted == null)) {
                this.GetShareOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetShareOperationCompleted);
            }
            this.InvokeAsync("GetShare", new object[] {
                        token}, this.GetShareOperationCompleted, userState);
        }
        
        private void OnGetShareOperationCompleted(object arg) {
            if ((this.GetShareCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetShareCompleted(this, new GetShareCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Hides the base CancelAsync and forwards to it; the userState given has to be the one
        /// passed to the Async call to be cancelled.
        /// </summary>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        /// <summary>
        /// Decides whether a URL names a service on this machine: true only for an absolute URL
        /// whose host equals localHost, ignoring case, on port 1024 or above.
        /// </summary>
        private bool IsLocalFileSystemWebService(string url) {
            // Null or empty counts as not local, which the constructor relies on while base.Url is
            // still unset.
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            // A non-empty string that is not an absolute URI makes the System.Uri constructor
            // throw UriFormatException.
            System.Uri wsUri = new System.Uri(url);
            // Example: localhost on port 8080 gives true; localhost with no port uses the http
            // default 80 and gives false; a numeric loopback IP on port 8080 gives false, since
            // only the host name is compared.
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// Handler signature for SendMessageCompleted; sender is the ResourceDic instance that ran the
    /// call.
    /// </summary>
    public delegate void SendMessageCompletedEventHandler(object sender, SendMessageCompletedEventArgs e);
    
    public partial class SendMessageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// The raw object array from the finished invocation; only index 0 is read.
        /// </summary>
        private object[] results;
        
        /// <summary>
        /// Internal, so only code in this assembly, here the proxy's completion handler, can create
        /// these args.
        /// </summary>
        internal SendMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public MsgResponse_SendMessage Result {
            get {
                // RaiseExceptionIfNecessary throws InvalidOperationException if the call was
                // cancelled and a TargetInvocationException wrapping Error if it failed, so
                // handlers should check Error and Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((MsgResponse_SendMessage)(this.results[0]));
            }
        }
    }
    
    public delegate void MsgGetShareCompletedEventHandler(object sender, MsgGetShareCompletedEventArgs e);
    
    public partial class MsgGetShareCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal MsgGetShareCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as Msg_ReusltGetShare; on a failed or cancelled call the getter throws before the
        /// cast runs.
        /// </summary>
        public Msg_ReusltGetShare Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Msg_ReusltGetShare)(this.results[0]));
            }
        }
    }
    
    public delegate void GetNewBBordCompletedEventHandler(object sender, GetNewBBordCompletedEventArgs e);
    
    public partial class GetNewBBordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetNewBBordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Same Result type as GetMoreBBordCompletedEventArgs, since both blackboard reads return
        /// Msg_ReusltBBord.
        /// </summary>
        public Msg_ReusltBBord Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Msg_ReusltBBord)(this.results[0]));
            }
        }
    }
    
    public delegate void GetMoreBBordCompletedEventHandler(object sender, GetMoreBBordCompletedEventArgs e);
    
    public partial class GetMoreBBordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetMoreBBordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Separate args class even though its Result matches GetNewBBord's, so each event keeps
        /// its own handler type.
        /// </summary>
        public Msg_ReusltBBord Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Msg_ReusltBBord)(this.results[0]));
            }
        }
    }
    
    /// <summary>
    /// Handler signature for DelBBordCompleted, raised from OnDelBBordOperationCompleted.
    /// </summary>
    public delegate void DelBBordCompletedEventHandler(object sender, DelBBordCompletedEventArgs e);
    
    public delegate void GetMoreMessCompletedEventHandler(object sender, GetMoreMessCompletedEventArgs e);
    
    public partial class GetMoreMessCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetMoreMessCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// The Result type differs from GetMoreUnReadMessCompletedEventArgs even though both calls
        /// send Msg_MoreMsgRequeest.
        /// </summary>
        public Msg_ReusltMoreMessage Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Msg_ReusltMoreMessage)(this.results[0]));
            }
        }
    }
    
    public delegate void GetMoreUnReadMessCompletedEventHandler(object sender, GetMoreUnReadMessCompletedEventArgs e);
    
    public partial class GetMoreUnReadMessCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetMoreUnReadMessCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as Msg_ReusltUnReadMessage, which holds a Header and the Msg_Message array.
        /// </summary>
        public Msg_ReusltUnReadMessage Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Msg_ReusltUnReadMessage)(this.results[0]));
            }
        }
    }
    
    public delegate void GetUnreadMessCountCompletedEventHandler(object sender, GetUnreadMessCountCompletedEventArgs e);
    
    public partial class GetUnreadMessCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetUnreadMessCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// An int result: the unboxing cast runs only after RaiseExceptionIfNecessary, so a failed
        /// or cancelled call throws here instead of yielding 0.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    public delegate void ReadMessageCompletedEventHandler(object sender, ReadMessageCompletedEventArgs e);
    
    public partial class ReadMessageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal ReadMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as MsgResponse_ReadMessage, which holds only a Header.
        /// </summary>
        public MsgResponse_ReadMessage Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MsgResponse_ReadMessage)(this.results[0]));
            }
        }
    }
    
    public delegate void DelMessageCompletedEventHandler(object sender, DelMessageCompletedEventArgs e);
    
    public partial class DelMessageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DelMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as MsgResponse_DelMessages, which carries only State and Message inside its
        /// Header.
        /// </summary>
        public MsgResponse_DelMessages Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MsgResponse_DelMessages)(this.results[0]));
            }
        }
    }
    
    public delegate void GetHomeWorkCompletedEventHandler(object sender, GetHomeWorkCompletedEventArgs e);
    
    public partial class GetHomeWorkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetHomeWorkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as HomeWorks; the individual entries are in its HomeWork_Dic array.
        /// </summary>
        public HomeWorks Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((HomeWorks)(this.results[0]));
            }
        }
    }
    
    public delegate void DelHomeWorkCompletedEventHandler(object sender, DelHomeWorkCompletedEventArgs e);
    
    public partial class DelHomeWorkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal DelHomeWorkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as MsgResponse_DelHomeWork, a header-only reply like the other deletes.
        /// </summary>
        public MsgResponse_DelHomeWork Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MsgResponse_DelHomeWork)(this.results[0]));
            }
        }
    }
    
    public delegate void SendHomeWorkCompletedEventHandler(object sender, SendHomeWorkCompletedEventArgs e);
    
    public partial class SendHomeWorkCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SendHomeWorkCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// SendHomeWork's int reply, unboxed after the same exception check as
        /// GetUnreadMessCount's.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    /// <summary>
    /// Handler signature for SyncToClientCompleted, raised from OnSyncToClientOperationCompleted.
    /// </summary>
    public delegate void SyncToClientCompletedEventHandler(object sender, SyncToClientCompletedEventArgs e);
    
    /// <summary>
    /// Handler signature for SyncToServiceCompleted, raised from OnSyncToServiceOperationCompleted.
    /// </summary>
    public delegate void SyncToServiceCompletedEventHandler(object sender, SyncToServiceCompletedEventArgs e);
    
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);
    
    public partial class LoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal LoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Login's string result; a cancelled or failed login throws here instead of returning
        /// null.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void SearchAppCompletedEventHandler(object sender, SearchAppCompletedEventArgs e);
    
    public partial class SearchAppCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal SearchAppCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// An array of MSG_AppInfo, cast from index 0 after the exception check.
        /// </summary>
        public MSG_AppInfo[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((MSG_AppInfo[])(this.results[0]));
            }
        }
    }
    
    public delegate void GetShareBlackboardCompletedEventHandler(object sender, GetShareBlackboardCompletedEventArgs e);
    
    public partial class GetShareBlackboardCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetShareBlackboardCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as BlackboardList; the entries are in its ShareList array.
        /// </summary>
        public BlackboardList Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BlackboardList)(this.results[0]));
            }
        }
    }
    
    public delegate void GetStudentsByClsIDCompletedEventHandler(object sender, GetStudentsByClsIDCompletedEventArgs e);
    
    public partial class GetStudentsByClsIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetStudentsByClsIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Qualified with global:: for the same reason as GetStudentsByClsID: inside this namespace
        /// Student alone means SBService.Student.
        /// </summary>
        public global::SchoolbagControl.Student[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((global::SchoolbagControl.Student[])(this.results[0]));
            }
        }
    }
    
    public delegate void GetTeacher_ClassCompletedEventHandler(object sender, GetTeacher_ClassCompletedEventArgs e);
    
    public partial class GetTeacher_ClassCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetTeacher_ClassCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// Typed as a Teacher_Class array, returned only when the call neither failed nor was
        /// cancelled.
        /// </summary>
        public Teacher_Class[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Teacher_Class[])(this.results[0]));
            }
        }
    }
    
    public delegate void GetShareCompletedEventHandler(object sender, GetShareCompletedEventArgs e);
    
    public partial class GetShareCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal GetShareCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        /// GetShare's string array, read only after the exception check like every other Result
        /// here.
        /// </summary>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }
    
}
