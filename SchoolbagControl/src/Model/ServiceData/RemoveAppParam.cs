/*
 * Request parameters for removing an app: proId plus user, space and organization IDs, all plain
 * strings. They are built on Headers2.Paramters, a different base from AppInfoParam.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class RemoveAppParam : SchoolbagControl.Model.ServiceData.Headers2.Paramters
    {
        public string proId
        {
            get;
            set;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId
        {
            get;
            set;
        }
    ///<Summary>
    ///空间ID
    ///</Summary>
    public string spaceId
    {
    get;
    set;
    }

        /// <summary>
        /// 组织ID
        /// </summary>
        public string organId
        {
            get;
            set;
        }
    }
}
