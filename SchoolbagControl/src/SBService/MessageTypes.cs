// The XML message types of the ResourceDic SOAP proxy (Reference.cs); their property order, names and
// attributes are what XmlSerializer puts on the wire.
namespace SchoolbagControl.SBService {
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequestHeader {
        /// <summary>
        /// Token and Version travel inside the Header element of every request type that has one;
        /// ReadMessage, Login, SendHomeWork and the other token-taking proxy calls pass a token as
        /// a plain parameter instead.
        /// </summary>
        public string Token { get; set; }
        public string Version { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponseHeader {
        /// <summary>
        /// Shared by every response type here that has a Header; State and Message are plain
        /// strings, and nothing in this file gives them fixed values.
        /// </summary>
        public string State { get; set; }
        public string Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_PersonType {
        /// <summary>
        /// Used both as the single SendObjs entry of MsgRequest_SendMessage and as each item of
        /// MsgRequest_PersonType.PersonType.
        /// </summary>
        public string PID { get; set; }
        public string PName { get; set; }
        public string PIdty { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequest_PersonType {
        /// <summary>
        /// With no XmlArray attributes, XmlSerializer writes this as a PersonType element holding
        /// one child element per item, each named after the item type.
        /// </summary>
        public Msg_PersonType[] PersonType { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequest_SendMessage {
        /// <summary>
        /// Recipients nests its array one level down, so the element path is Recipients, then
        /// PersonType, then the items; SendObjs is one entry only.
        /// </summary>
        public MsgRequestHeader Header { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string MsgParam { get; set; }
        /// <summary>
        /// MsgType is an int here, a string in Msg_GetShareRequeest and a nullable int in
        /// Msg_Message, so the same value needs a different conversion per message; MSGTYPE.SHARE
        /// cast to int gives 7.
        /// </summary>
        public int MsgType { get; set; }
        public MsgRequest_PersonType Recipients { get; set; }
        public Msg_PersonType SendObjs { get; set; }
        public string Url { get; set; }
        public string Tag { get; set; }
        public string CompanyID { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_SendMessage {
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequest_DelMessages {
        public MsgRequestHeader Header { get; set; }
        /// <summary>
        /// IDs is one string, not an array; the three delete requests share this shape but remain
        /// separate XML types, so one cannot be passed where another is expected.
        /// </summary>
        public string IDs { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_DelMessages {
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequest_DelHomeWork {
        public MsgRequestHeader Header { get; set; }
        public string IDs { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_DelHomeWork {
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgRequest_DelBBord {
        public MsgRequestHeader Header { get; set; }
        public string IDs { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_DelBBord {
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_ReadMessage {
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_MoreMsgRequeest {
        /// <summary>
        /// Sent by both GetMoreMess and GetMoreUnReadMess; Rows is a non-nullable int, so
        /// XmlSerializer always writes it, even when it is 0.
        /// </summary>
        public MsgRequestHeader Header { get; set; }
        public string MsgID { get; set; }
        public int Rows { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_CommonRequeest {
        public MsgRequestHeader Header { get; set; }
        /// <summary>
        /// IsGetData goes out as true or false; this request feeds GetUnreadMessCount, whose reply
        /// is a bare int rather than a type with a Header.
        /// </summary>
        public bool IsGetData { get; set; }
        public string MsgID { get; set; }
        public int Rows { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_Message {
        public string MessageID { get; set; }
        /// <summary>
        /// IsNullable=true makes a null MsgType go out as an empty element marked xsi:nil="true",
        /// and such an element reads back as null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> MsgType { get; set; }
        public string Title { get; set; }
        public string SendContent { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SendTime { get; set; }
        public string SendObj { get; set; }
        public string SendObjID { get; set; }
        public string Flag { get; set; }
        public string Param { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltMoreMessage {
        public MsgResponseHeader Header { get; set; }
        /// <summary>
        /// Msg_ReusltMoreMessage, Msg_ReusltUnReadMessage and MsgResponse_GetMessages all pair a
        /// Header with a Msg_Message array, yet they are unrelated classes and cannot be cast to
        /// one another.
        /// </summary>
        public Msg_Message[] Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltUnReadMessage {
        public MsgResponseHeader Header { get; set; }
        public Msg_Message[] Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MsgResponse_GetMessages {
        public MsgResponseHeader Header { get; set; }
        public Msg_Message[] Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_NewBBordRequest {
        public MsgRequestHeader Header { get; set; }
        /// <summary>
        /// Msg_NewBBordRequest and Msg_MoreBBordRequest have identical fields; GetNewBBord takes
        /// the first, GetMoreBBord the second, and both answer with Msg_ReusltBBord.
        /// </summary>
        public string BID { get; set; }
        public int Rows { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_MoreBBordRequest {
        public MsgRequestHeader Header { get; set; }
        public string BID { get; set; }
        public int Rows { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Blackboard {
        /// <summary>
        /// Blackboard entries arrive either in Msg_ReusltBBord.BBoard or in
        /// BlackboardList.ShareList, depending on which operation returned them.
        /// </summary>
        public string IdentityField { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// XmlSerializer writes a char as its numeric UTF-16 code, so a Flag of 'A' goes on the
        /// wire as 65; HomeWork_Dic.Flag behaves the same way.
        /// </summary>
        public char Flag { get; set; }
        public string SendObj { get; set; }
        public string SendName { get; set; }
        public System.DateTime SendTime { get; set; }
        public string ETag { get; set; }
        public string ShareURI { get; set; }
        public string ShareFileName { get; set; }
        public string ShareID { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltBBord {
        public MsgResponseHeader Header { get; set; }
        public Blackboard[] BBoard { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class BlackboardList {
        /// <summary>
        /// Returned by GetShareBlackboard, which sends only a token string, unlike the two
        /// blackboard reads that send a request with a Header.
        /// </summary>
        public Blackboard[] ShareList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_GetShareRequeest {
        public MsgRequestHeader Header { get; set; }
        /// <summary>
        /// MsgType is a string here; PageIndex and PageSize are ints that are always written.
        /// MsgGetShare takes this request and returns Msg_ReusltGetShare.
        /// </summary>
        public string CompanyID { get; set; }
        public string MsgType { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string Tag { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ShareMessage {
        public string AppID { get; set; }
        public string MessageID { get; set; }
        public string Param { get; set; }
        public string SendObjID { get; set; }
        public string SendObj { get; set; }
        public string SendObjIdtType { get; set; }
        /// <summary>
        /// As in Msg_Message, a null SendTime is sent as an xsi:nil element rather than left out.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> SendTime { get; set; }
        public string Tag { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltGetShare {
        public MsgResponseHeader Header { get; set; }
        public Msg_ShareMessage[] Message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SyllabusInfo {
        /// <summary>
        /// SyllabusInfo flows both ways: SyncToClient returns an array of it and SyncToService
        /// sends one.
        /// </summary>
        public string SName { get; set; }
        public string SNode { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_SyllabusRequest {
        /// <summary>
        /// SyncToClient's request carries only the Header; the syllabus entries come back in
        /// Msg_ReusltSyllabus.Syllabuses.
        /// </summary>
        public MsgRequestHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_SyllabusRequestToService {
        public MsgRequestHeader Header { get; set; }
        public SyllabusInfo[] Syllabuses { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltSyllabus {
        public MsgResponseHeader Header { get; set; }
        public SyllabusInfo[] Syllabuses { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Msg_ReusltSyllabusToService {
        /// <summary>
        /// SyncToService's reply holds only the Header, so State and Message are all a caller gets
        /// back.
        /// </summary>
        public MsgResponseHeader Header { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class HomeWork_Dic {
        /// <summary>
        /// Carries both WorkID and IdentityField; SendTime must be present while StartTime and
        /// EndTime may be nil, and SendHomeWork passes start and end times as strings rather than
        /// dates.
        /// </summary>
        public string WorkID { get; set; }
        public string IdentityField { get; set; }
        public string WTitle { get; set; }
        public string SendContent { get; set; }
        public string SendObj { get; set; }
        public System.DateTime SendTime { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> StartTime { get; set; }
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> EndTime { get; set; }
        public char Flag { get; set; }
        public string Attr { get; set; }
        public string Subject { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class HomeWorks {
        /// <summary>
        /// The property shares its type's name, which C# allows; on the wire a HomeWork_Dic element
        /// wraps items that are each also named HomeWork_Dic.
        /// </summary>
        public HomeWork_Dic[] HomeWork_Dic { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Teacher_Class {
        /// <summary>
        /// Returned as an array by GetTeacher_Class; all four fields are strings.
        /// </summary>
        public string ClassCode { get; set; }
        public string ClassName { get; set; }
        public string ClassMasterName { get; set; }
        public string CourseName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MSG_AppInfo {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ResourceDic_Root {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Student : global::SchoolbagControl.Student {
    }

    /// <summary>
    /// XmlSerializer writes enum values by member name, so SHARE would go out as the text SHARE,
    /// not 7; the MsgType fields above are int or string, so callers convert explicitly.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum MSGTYPE {
        SHARE = 7,
    }
}
