/*
 * A login response that derives from Base.RequestHeart2 rather than RequestHeart. Its constructor
 * stores a LoginResult directly in body.content, where ResponseAppInfo uses content.result.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseLogin : Base.RequestHeart2
    {
        public ResponseLogin()
        {
            // Depends on the base constructor having created body, since C# runs it before this
            // line.
            body.content = new LoginResult(); 
        }
        public class LoginResult{
        /// <summary>
        /// A public field, not a property like the other members, so code that reads only
        /// properties, such as LocalDB's reflection, does not see it.
        /// </summary>
        public string Province_org_name;
        public string cellphone_valid { get; set; }
        public string First_login { get; set; }
        public string district_Org_name { get; set; }
        public string CASPRIVACY { get; set; }
        public string sys_user_name { get; set; }
        public string Password { get; set; }
        public string login_times { get; set; }
        public string jsessionid { get; set; }
        public string Province_org_id { get; set; }
        public string serversessionId { get; set; }
        public string City_Org_id { get; set; }
        public string ticket { get; set; }
        public string is_public { get; set; }
        public string cellphone { get; set; }
        public string City_Org_name { get; set; }
        public string name { get; set; }
        public string domain { get; set; }
        public string del { get; set; }
        public string user_id { get; set; }
        public string School_Org_id { get; set; }
        public string modify_time { get; set; }
        public string account_type { get; set; }
        public string created_date { get; set; }
        public string user_action_status { get; set; }
        public string mail { get; set; }
        public string CASTGC { get; set; }
        public string mail_valid { get; set; }
        public string org_account { get; set; }
        public string acitive_date { get; set; }
        public string banlance { get; set; }
        /// <summary>
        /// user_type is the only numeric member of LoginResult; the other members, dates and counts
        /// included, are strings.
        /// </summary>
        public int user_type { get; set; }
        public string last_login_date { get; set; }
        public string idcard { get; set; }
        public string enable_status { get; set; }
        public string School_org_name { get; set; }
        public string district_Org_id { get; set; }
        public string account { get; set; }
        public string Initpwd { get; set; }
        public string Account_status { get; set; }
        public string School_name { get; set; }
    }
    }
}
