//搜索
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// Search parameters adding a space ID and an app name to the inherited Headers.Paramters
    /// fields.
    /// </summary>
    public class AppSearchParam : Headers.Paramters
    {
        public string spaceID
        {
            get;
            set;
        }
        public string proName
        {
            get;
            set;
        }
    }
}
