using SchoolbagControl.Common;

namespace SchoolbagControl.Model.LocalDBData
{
    /// <summary>
    /// Row type for LocalDB. The class name is the table name and each property name is a column,
    /// so any rename needs a matching schema change.
    /// </summary>
    public class UserInfoLocal
    {
        public int IsAutomaticLogin { get; set; }//1:true 0 false
        public string UserType { get; set; }//此用户类型为字符串 如t s 表示老师或学生 每个系统都不统一
        public string UserID { get; set; }//用户登录ID
        public string UserName { get; set; }//用户登录名 此登录名为下来列表显示
        public string Password { get; set; }//用户密码
        public string Account { get; set; }//账号
        public string DefaultOrgan { get; set; }//用户默认组织
        public string Name { get; set; }//用户姓名
        public string SchoolName { get; set; }//用户学校名称
        public string IP { get; set; }
        public string LoginDate { get; set; }
        public int BackGround { get; set; }
        public int IsNotifyLogout { get; set; }
    }
}
