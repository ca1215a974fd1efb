using System;

namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// String fields default to empty rather than null, and Date defaults to the moment of
    /// construction.
    /// </summary>
    public class Headers2
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ID="";
        /// <summary>
        /// 身份凭证
        /// </summary>
        public string Ticket ="";
        /// <summary>
        /// 会话id
        /// </summary>
        public string JSessionID ="";
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime Date=DateTime.Now;
        /// <summary>
        /// 消息体的Json数据类型
        /// </summary>
        public string bodyType="";
        /// <summary>
        /// 消息体数据加密算法
        /// </summary>
        public string EncryptType="";
        /// <summary>
        /// 请求的服务功能名称
        /// </summary>
        public string Action="";
        public class Paramters
        {
            /// <summary>
            /// 待处理对象的类名
            /// </summary>
            public string ClassType;
            public Paramters()
            {
                // GetType() returns the runtime subclass. A ValitateUserInfoParam instance
                // therefore ends its class name with ValitateUserInfoParam, not Paramters.
                ClassType = "com.pridarex.iframe.lbox.entity.ServiceData."+GetType().Name;
            }
        }
        /// <summary>
        /// 服务处理的其他参数
        /// </summary>
        public Paramters paramters { get; set; }
        /// <summary>
        /// 处理结果码
        /// </summary>
        public int Status { get; set; }

        public Headers2()
        {
 
        }
        /// <summary>
        /// The parameameter object is stored as given, so later changes to it show up in this
        /// header.
        /// </summary>
        public Headers2(Paramters param)
        {
            paramters = param;
        }

    }
    public class ValitateUserInfoParam : Headers2.Paramters
    {
        /// <summary>
        /// 单位唯一标识
        /// </summary>
        public string orgAccount { get; set; }
        /// <summary>
        /// 身份证号
        /// </summary>
        public string idCard { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string name { get; set; }

        public string userId_P {get; set; }
    }
}
