namespace DorlaTo.ImpEntity
{
   /// <summary>
   /// COM的定义
   /// </summary>
   public  class ComImportDefinition
   {
       /// <summary>
       /// Com传值用户信息
       /// </summary>
       public const string SHOWUSERINFO = "showUserInf";
       /// <summary>
       /// COM传值组织中的应用
       /// </summary>
       public const string SHOWORGAPPS = "showOrgApps";
       /// <summary>
       /// com传值添加组织中的应用
       /// </summary>
       public const string ADDAPP = "addOrgApps";
       /// <summary>
       /// com传值添加图书
       /// </summary>
       public const string ADDBOOK = "addBook";
   }
}
