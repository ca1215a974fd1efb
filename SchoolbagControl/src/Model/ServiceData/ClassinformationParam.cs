namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 根据用户账号查询用户班级请求参数
    /// </summary>    
    public class ClassinformationParam : Headers.Paramters

    {
        /// <summary>
        /// 账号
        /// </summary> 当前用户Id
        public string userId { get; set; }
         /// <summary>
         /// 用户类型：1：学生，2：老师，3：家长
         /// </summary>
         public string userType { get; set; }
        
    }
}
