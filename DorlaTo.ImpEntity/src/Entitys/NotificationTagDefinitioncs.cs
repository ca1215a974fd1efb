namespace DorlaTo.ImpEntity.Entitys
{
   /// <summary>
   /// Lives in the Entitys sub-namespace, unlike the other definition classes; values differ in
   /// case from similar names, such as UserInf versus showUserInf.
   /// </summary>
   public static class NotificationTagDefinitioncs
   {
       /// <summary>
       /// 用户信息
       /// </summary>
       public const string USERINFO = "UserInf";

       /// <summary>
       /// 机构的应用
       /// </summary>
       public const string ORGAPPS = "OrgApps";

       /// <summary>
       /// 添加应用
       /// </summary>
       public const string ADDORGAPPS = "AddOrgApps";
       /// <summary>
       /// 删除应用
       /// </summary>
       public const string APPDELETED = "appDeleted";
       /// <summary>
       /// 改变窗体的大小
       /// </summary>
       public const string WINDOWSSTATECHANG = "windowsState";

       /// <summary>
       /// 应用搜索
       /// </summary>
       public const string APPSEARCHSHOW = "appsearchshow";
    }
}
