/*
 * Contract for the user-related platform calls: online and offline login, logout, adding and
 * removing personal apps by space and organisation, and reading app details, space app lists and
 * the user's classes.
 */
using System.Collections.Generic;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model
{
    /// <summary>
    /// 用户服务: login, the user's apps and spaces, and the class roster (UserService).
    /// </summary>
    public interface IUser
    {
        UsersInfo Login(string LoginName, string Pwd);

        UsersInfo NoNetLogin(string LoginName, string Pwd);

        void Logout();

        bool PersonalProduct_del(string pID, string sID, string oID);

        bool PersonalProduct_add(string pID, string sID, string oID);

        /// <summary>
        /// spa is passed by reference, so an implementation may replace the caller's Space.
        /// </summary>
        List<AppsearchItemEntity> Sapce_getProductInfo(ref Space spa);

        AppsearchItemEntity Product_getProductInfo(AppsearchItemEntity appinfo);

        List<UserClasses> User_getUserClassInfo();

        AppsearchEntity GetProductListBySpaceID(string spaceID);

        AppsearchEntity GetProductRecommendationListBySpaceID(string spaceID);
    }
}
