/*
 * Row layout for a local table that stores a sort position and an app name for each user and app.
 */
namespace SchoolbagControl.Model.LocalDBData
{
    /// <summary>
    /// 自定义本地数据表结构
    /// </summary>
    public class RegularAppSort
    {
        public string AppID { get; set; }
        public string UserID { get; set; }
        public int Sort { get; set; }
        public string AppName { get; set; }
    }
}
