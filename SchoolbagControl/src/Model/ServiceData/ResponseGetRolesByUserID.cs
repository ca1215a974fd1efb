/*
 * Role response model: the constructor creates body while headers stays null until set. The nested
 * Paramters adds role ID, name, group, application ID and remark to the inherited
 * Headers.Paramters fields.
 */
using System;
using SchoolbagControl.Model.ServiceData.Base;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.ServiceData
{
    #region 返回我的角色
    public class ResponseGetRolesByUserID
    {
        public ResponseGetRolesByUserID()
        {
            body = new Body();
        }
        public Headers headers
        {
            get;
            set;
        }
        public Body body { get; set; }
        public class Paramters : Headers.Paramters
        {
            /// <summary>
            /// 一个Role
            /// </summary>
            public string Role { get; set; }
            /// <summary>
            /// The ID fields are Int32, so an unset value reads as 0.
            /// </summary>
            public Int32 roleID { get; set; }
            public String roleName { get; set; }
            public Int32 roleGroup { get; set; }
            public String roleGroupName { get; set; }
            public Int32 appID { get; set; }
            public String remark { get; set; }
        }
    }
    #endregion 返回我的角色
}
