/*
 * The signed-in user: all ubook_user columns plus the province, city, district and school
 * organization ids and names.
 */
using DorlaTo.Common.Global;

namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 当前登录用户（平台用户）：字段与本地保存的用户 ubook_user 相同，另有所在各级机构
    /// </summary>
    public partial class app_user : ubook_user
    {
        public long Province_org_id { get; set; }
        public string Province_org_name { get; set; }
        public long City_Org_id { get; set; }
        public string City_Org_name { get; set; }
        public long district_Org_id { get; set; }
        public string district_Org_name { get; set; }
        public long School_Org_id { get; set; }
        public string School_org_name { get; set; }

        /// <summary>
        /// 退出登录：本用户不再是当前用户
        /// </summary>
        public void Logout()
        {
            // Compares by reference, so only this exact instance clears
            // GlobalVariant.Instance.User; a copy with the same id leaves the current user set.
            if (GlobalVariant.Instance.User == this)
                GlobalVariant.Instance.User = null;
        }
    }
}
