/*
 * A user row kept on this machine. All columns are text except user_type, login_times, auto_login
 * and remember_password, which are long, and logo, which holds raw image bytes. app_user derives
 * from this class, so a column added here also appears on the signed-in user.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 本地保存的优课用户（表 ubook_user）
    /// </summary>
    public partial class ubook_user
    {
        public string id { get; set; }
        public string org_account { get; set; }
        public string account { get; set; }
        public string name { get; set; }
        public string nick { get; set; }
        public string sex { get; set; }
        public string birthday { get; set; }
        public string birthday_view { get; set; }
        public string phase { get; set; }
        public string phase_id { get; set; }
        public string grade_level { get; set; }
        public string grade_level_id { get; set; }
        public string area_ids { get; set; }
        public string area_names { get; set; }
        public string oicq { get; set; }
        public string msn { get; set; }
        public string address { get; set; }
        public string zipcode { get; set; }
        public string account_status { get; set; }
        public string password { get; set; }
        public string cellphone { get; set; }
        public string cellphone_view { get; set; }
        public string cellphone_valid { get; set; }
        public string mail { get; set; }
        public string mail_valid { get; set; }
        public string mail_view { get; set; }
        public string first_login { get; set; }
        /// <summary>用户类型：26、27</summary>
        public long user_type { get; set; }
        public string last_login_date { get; set; }
        public long login_times { get; set; }
        public string banlance { get; set; }
        /// <summary>
        /// Stored as text here, while app_user adds the province, city, district and school
        /// organization ids as long values.
        /// </summary>
        public string org_id { get; set; }
        public string org_name { get; set; }
        public string created_date { get; set; }
        public long auto_login { get; set; }
        public long remember_password { get; set; }
        /// <summary>头像</summary>
        public byte[] logo { get; set; }
    }
}
