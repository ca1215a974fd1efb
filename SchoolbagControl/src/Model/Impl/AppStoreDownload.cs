/*
 * Serves pages of app-store items for a space, fetched through UserService and cached in the
 * static Data dictionary that all instances share. GetLoastApp and GetRecommendApp fill the cache
 * under separate keys and slice out a page. GetSeacherApp only filters what GetLoastApp cached for
 * the same organisation and space. Exceptions are rethrown to the caller.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchoolbagControl.Model.Impl
{
    public  class AppStoreDownload:IAppStoreDownload
    {
        public static Dictionary<string, AppsearchEntity> Data = new Dictionary<string, AppsearchEntity>();
        /// <summary>
        /// 应用商店获取全部应用
        /// </summary>
        private event EventHandler _GetLoastAppComplete;

        private event EventHandler<CompleteEventArgs> _CompletedEvent;

        public event EventHandler<CompleteEventArgs> CompletedEvent
        {
            // Adding replaces any earlier handler, and removing clears it whatever handler is
            // passed, so at most one subscriber is kept.
            add { _CompletedEvent = value; }
            remove { _CompletedEvent = null; }
        }
        private void OnCompletedEvent(CompleteEventArgs e)
        {
            if (_CompletedEvent != null)
            {
                _CompletedEvent(this, e);
            }
        }

        public AppsearchEntity GetLoastApp(string UserTicket,string OrganiztionId, string SpaceID, int PageIndex, int PageSize)
        {
            AppsearchEntity _record = new AppsearchEntity();
            try
            {
                string DataKey = "GetList" + OrganiztionId + SpaceID;
                // _record was just created, so this tests a fresh entity's list. The service is
                // called when the key is missing or that list is null or empty.
                if (!Data.ContainsKey(DataKey) || _record.AppsearchItemEntityList == null || _record.AppsearchItemEntityList.Count == 0)
                {
                    IUser UserServ = new UserService();

                    if (Data.ContainsKey(DataKey))
                    {
                        // Removing first keeps Add from throwing on a duplicate key.
                        Data.Remove(DataKey);
                    }

                    Data.Add(DataKey, UserServ.GetProductListBySpaceID(SpaceID));
                }

                // PageIndex is 1-based: page 3 of size 10 skips 20 items and takes items 21 to 30.
                // A page past the end is empty.
                _record.AppsearchItemEntityList = Data[DataKey].AppsearchItemEntityList.Skip(PageSize * (PageIndex - 1)).Take(PageSize).ToList();
                    
                return _record;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            
        }

        public AppsearchEntity GetRecommendApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize)
        {
            AppsearchEntity _record = new AppsearchEntity();
            try
            {
                string DataKey = "GetRecomm" + OrganiztionId + SpaceID;
                if (!Data.ContainsKey(DataKey) || _record.AppsearchItemEntityList == null || _record.AppsearchItemEntityList.Count == 0)
                {
                    IUser UserServ = new UserService();

                    if (Data.ContainsKey(DataKey))
                    {
                        Data.Remove(DataKey);
                    }

                    Data.Add(DataKey, UserServ.GetProductRecommendationListBySpaceID(SpaceID));
                }

                _record.AppsearchItemEntityList = Data[DataKey].AppsearchItemEntityList.Skip(PageSize * (PageIndex - 1)).Take(PageSize).ToList();

                return _record;


            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        public AppsearchEntity GetSeacherApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize, string KeyWord,bool isGet, out int totle)
        {
            totle = 0;
            AppsearchEntity _record = new AppsearchEntity();
            try
            {
                // The service is never called here, so nothing is found until GetLoastApp has
                // loaded this organisation and space.
                string DataKey = "GetList" + OrganiztionId + SpaceID;
                List<AppsearchItemEntity> content = null;
                if (Data.ContainsKey(DataKey))
                {
                    // Contains is case-sensitive; a null KeyWord throws, and the exception is
                    // rethrown.
                    content = Data[DataKey].AppsearchItemEntityList.Where(p => p.Name.Contains(KeyWord)).ToList();
                }
                if (content != null && content.Count > 0)
                {
                    // totle counts all matches before paging.
                    totle = content.Count;

                    _record.AppsearchItemEntityList = content.Skip(PageSize * (PageIndex - 1)).Take(PageSize).ToList();
                }
                
                return _record;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
