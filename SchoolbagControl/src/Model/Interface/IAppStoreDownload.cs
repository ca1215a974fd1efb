/*
 * Declares three calls that each return an AppsearchEntity directly for UserTicket, OrganiztionId,
 * SpaceID, PageIndex and PageSize; GetSeacherApp also takes KeyWord and isGet and hands back a
 * count through its out parameter totle.
 */
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 应用商店 (AppStoreDownload).
    /// </summary>
    public interface IAppStoreDownload
    {
        AppsearchEntity GetLoastApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize);

        AppsearchEntity GetRecommendApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize);

        AppsearchEntity GetSeacherApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize, string KeyWord, bool isGet, out int totle);
    }
}
