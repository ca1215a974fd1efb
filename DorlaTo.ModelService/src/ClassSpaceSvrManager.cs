/*
 * Fetches, for a user, the names and counts of the cloud classes they have joined, either on each
 * call or into a static cache that is refreshed in the background. Both paths contact the server
 * only when the network state is ClassRoom. Each resolves a WebClient from the Unity container and
 * POSTs the same request with a userId parameter. The cache fields are guarded by a lock on the
 * class's Type object, which the refresher and its readers share. It also reads a user type name
 * from the system dictionary.
 */
using RestSharp;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess;
using DorlaTo.Model.Database;
using DorlaTo.Model.ServerModel;
using DorlaTo.Platform.Core;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.ModelService
{
    // 班级空间
    public class ClassSpaceSvrManager
    {
        /// <summary>
        /// 获取加入了的云班级的班级名信息
        /// </summary>
        /// <returns></returns>
        public JoinClassNameAndNumResult GetJoinClassNameAndNumResult(string userId)
        {
            WebClient client = null;
            // Outside the classroom network no request is made; null is returned, the same value a
            // failed request gives.
            if (MyApp.NetworkContext.CurrentNetworkState != NetworkStatFlag.ClassRoom)
            {
                return null;
            }

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("cl_getJoinClassNameAndNum", "appRequest", Method.POST);
            request.AddWebParam("userId", userId);

            var result = client.Execute<JoinClassNameAndNumResult>(request);
            // On success the entity is returned as it is, so it may still be null.
            if (result.AccessSccuessed)
            {
                var data = result.Entity;
                return data; 
            }
            return null;
        }

        //获取用户类型
        public string GetUserType(long usertype)
        {
            IsysDicDao sysdao = DaoFactory.CreateSysdicDao(DorlaTo.DataAccess.RepositoryType.RawSql);
            // The dictionary row is matched on id; an unknown user type yields the empty string,
            // not null.
            sys_dic sys = sysdao.GetSysdicsByCriteria(us => us.id == usertype).FirstOrDefault();
            if (sys == null)
                return "";
            return sys.dic_name;
        }

        /// <summary>
        /// Holds the last successful result; it stays null until the first refresh succeeds and is
        /// left unchanged when a later refresh fails.
        /// </summary>
        private static JoinClassNameAndNumResult joinClass = null;
        private static Action updateJoinClassCallBack;

        private static string uid = null;
        private static bool lastJoinClassUpdateSuccess = false;
        public static JoinClassNameAndNumResult GetJoinClassCached()
        {
            // Takes the same lock UpdateCache uses for its writes, so a reader never sees a
            // half-updated cache.
            lock (typeof(ClassSpaceSvrManager))
            {
                return joinClass;
            }     
        }
        public static void UpdateCacheAsync()
        {
            // The returned task is discarded, so callers cannot wait on it or see its exceptions,
            // and readers keep the old value until it finishes.
            Task.Factory.StartNew(() => UpdateCache());
        }
        public static void UpdateCache()
        {
           
            WebClient client = null;
            JoinClassNameAndNumResult nameAndNum = null;
            bool success = false;
            // The user id is read before the network check, so a current user must already be set
            // even when offline.
            string userId = GlobalVariant.Instance.User.id;
            if (MyApp.NetworkContext.CurrentNetworkState == NetworkStatFlag.ClassRoom)
            {
                client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();
                WebRequest request = WebRequest.Create("cl_getJoinClassNameAndNum", "appRequest", Method.POST);
                request.AddWebParam("userId", userId);

                var result = client.Execute<JoinClassNameAndNumResult>(request);
                if (result.AccessSccuessed)
                {
                    nameAndNum = result.Entity;
                    success = true;
                }
            }
            // A successful reply with no entity or no list is cached as an empty list, so an empty
            // list means "joined no classes" while null still means "never loaded".
            if (success && (nameAndNum == null || nameAndNum.result == null))
            {
                nameAndNum = new JoinClassNameAndNumResult();
                nameAndNum.result = new List<JoinClassNameAndNum>();
            }

            // The request runs outside the lock, so readers are not blocked while it is in flight;
            // only the assignments are locked.
            lock (typeof(ClassSpaceSvrManager))
            {
                if (success)
                {
                    uid = userId;
                    joinClass = nameAndNum;
                }

                // Recorded on failure too, unlike joinClass and uid.
                lastJoinClassUpdateSuccess = success;
            }
        }

        #region undo
        public static void StartReceiveBroadcast()
        {
        }
        public static void StopReceiveBroadcast()
        {
        }

        public static string GetCurrentClassRoomHost()
        {
            return null;
        }
        #endregion undo
    }
}
