/*
 * Wraps the server's homework operations: ranges, class homework lists, attachment upload and
 * download, publishing, editing, submitting, queries, marking and class statistics. Each method
 * resolves a WebClient from the Unity container through MyApp.ServiceLocator on every call, builds
 * a POST WebRequest from an operation key and the "appRequest" category, adds form parameters, and
 * executes it for a typed response. On AccessSccuessed it returns the entity, or true; otherwise
 * it returns null, or false. The class keeps no state, so its methods can be called in any order.
 * Only GetCourseHomeworkList and att_Down catch exceptions; in the other methods they reach the
 * caller.
 */
using System;
using System.Collections.Generic;

namespace DorlaTo.ModelService
{
    using Unity;
    using RestSharp;
    using DorlaTo.Model.ServerModel;
    using DorlaTo.Platform.Core.App;

    /// <summary>
    /// 作业相关操作
    /// </summary>
    public class HomevorkSvrManager
    {
        #region 作业区间

        /// <summary>
        /// 作业区间
        /// </summary>
        public List<Range> hw_Range(string teacherId)
        {
            WebClient client = null;

            // Uses the container's default, unnamed WebClient registration, whereas the product
            // and space managers ask for the "PlatformWebClient" name.
            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_Range", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("teacherId", teacherId);

            // The body is read directly as a list of Range; a failed access gives null, not an
            // empty list, so callers must check for null.
            WebResponse<List<Range>> response = client.Execute<List<Range>>(request);
            if (response.AccessSccuessed)
            {
                List<Range> ranges = response.Entity;
                return ranges;
            }
            return null;
        }

        #endregion

        #region 查询班级作业列表

        /// <summary>
        /// 查询班级作业列表
        /// </summary>
        /// <param name="teacherId"></param>
        /// <param name="cpage"></param>
        /// <param name="cpagesize"></param>
        /// <returns></returns>
        public List<HomeWorkCourse> GetCourseHomeworkList(string teacherId, int cpage, int cpagesize)
        {
            // Network gate: unless the current state is exactly NetworkInternalAccessFlag, nothing
            // is sent and null comes back, the same value a failed call returns.
            if (MyApp.NetworkContext.CurrentNetworkState != NetworkStatFlag.NetworkInternalAccessFlag)
            {
                return null;
            }

            // Any exception inside, from resolving the client, sending the request or reading the
            // result, is swallowed and ends in the null return below.
            try
            {
                WebClient client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

                WebRequest request = WebRequest.Create("hw_GetHomeWorkTeacherDisList", "appRequest", RestSharp.Method.POST);

                request.AddWebParam("userID", teacherId);
                // cpage and pageSize are sent as given, with no range check on this side.
                request.AddWebParam("cpage", cpage);
                request.AddWebParam("pageSize", cpagesize);

                // The server wraps the course list in HomeWorkCourseList; only its result member
                // is handed back.
                WebResponse<HomeWorkCourseList> response = client.Execute<HomeWorkCourseList>(request);
                if (response.AccessSccuessed)
                {
                    // If Entity is null this dereference throws, and the empty catch turns that
                    // into a null return.
                    List<HomeWorkCourse> ranges = response.Entity.result;
                    return ranges;
                }
            }
            catch
            { }

            return null;
        }

        #endregion

        #region 本地资源上传到作业管理系统

        /// <summary>
        /// OTC上传附件
        /// </summary>
        public att_UploadCollections att_Upload(string userID, string userType, string orgID)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            // The request carries only the user, user type and organisation; no file content is
            // added here, and the returned att_UploadCollections is passed back unchanged.
            WebRequest request = WebRequest.Create("att_Upload", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("userID", userID);
            request.AddWebParam("userType", userType);
            request.AddWebParam("orgID", orgID);

            WebResponse<att_UploadCollections> response = client.Execute<att_UploadCollections>(request);
            if (response.AccessSccuessed)
            {
                att_UploadCollections collection = response.Entity;
                return collection;
            }
            
            return null;
        }

        #endregion

        #region 从课程中心下载附件

        /// <summary>
        /// 下载附件
        /// </summary>
        /// <param name="attID"></param>
        /// <param name="attType"></param>
        /// <param name="userID"></param>
        /// <param name="orgID"></param>
        /// <returns></returns>
        public att_DownCollections att_Down(string attID, string attType, string userID, string orgID)
        {
            WebClient client = null;
            // Unlike att_Upload, this call is wrapped, so any exception yields null, the same as a
            // failed access.
            try
            {
                client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

                WebRequest request = WebRequest.Create("att_Down", "appRequest", RestSharp.Method.POST);
                request.AddWebParam("attID", attID);
                request.AddWebParam("attType", attType);
                request.AddWebParam("userID", userID);
                request.AddWebParam("orgID", orgID);

                WebResponse<att_DownCollections> response = client.Execute<att_DownCollections>(request);
                if (response.AccessSccuessed)
                {
                    att_DownCollections collection = response.Entity;
                    return collection;
                }
            }
            catch
            { }

            
            return null;
        }
        #endregion

        #region 发布作业

        #region 发布作业
        /// <summary>
        /// 发布作业
        /// </summary>
        public bool Publish(HomeWork hwork, List<HomeWorkDisAtt> HomeWorkDisAttList, string deviceId)
        {
            // Starting from empty strings means an empty attachment list sends empty values for
            // all four attachment fields.
            string fileName = "";
            string fileTitle = "";
            string relativeUrl = "";
            string size = "";

            // Each attachment adds one entry with a trailing ';' to four parallel strings, so the
            // i-th entries of fileName, fileTitle, relativeUrl and size describe the same file.
            // Example: a.doc of size 10 and b.pdf of size 20 give fileName "a.doc;b.pdf;" and size
            // "10;20;". A null list throws here, before any request is built.
            foreach (HomeWorkDisAtt att in HomeWorkDisAttList)
            {
                fileName += String.Format("{0};", att.filename);
                fileTitle += String.Format("{0};", att.title);
                relativeUrl += String.Format("{0};", att.relativeUrl);
                size += String.Format("{0};", att.size);
            }

            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            // The operation key must match the server's name character for character; hwork's
            // fields are forwarded as they are, with no validation.
            WebRequest request = WebRequest.Create("hw_SaveOrPublisth", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("title", hwork.title);
            request.AddWebParam("deadLine", hwork.deadLine);
            request.AddWebParam("memo", hwork.memo);
            request.AddWebParam("owner", hwork.owner);
            request.AddWebParam("ownerId", hwork.ownerId);
            request.AddWebParam("sState", hwork.sState);
            request.AddWebParam("subject", hwork.subject);
            request.AddWebParam("subjectId", hwork.subjectId);
            // TrimEnd strips every trailing ';', so "c1;c2;" is sent as "c1;c2". A null
            // targetClasses or targetClassIds throws here.
            request.AddWebParam("targetClasses", hwork.targetClasses.TrimEnd(';'));
            request.AddWebParam("targetClassIds", hwork.targetClassIds.TrimEnd(';'));
            // TrimEnd removes all trailing semicolons, not just one. If the last attachment's
            // value is empty, "a;;" becomes "a", and that list then has one entry fewer than the
            // others.
            request.AddWebParam("fileName", fileName.TrimEnd(';'));
            request.AddWebParam("fileTitle", fileTitle.TrimEnd(';'));
            request.AddWebParam("relativeUrl", relativeUrl.TrimEnd(';'));
            request.AddWebParam("size", size.TrimEnd(';'));
            request.AddWebParam("deviceId", deviceId);

            // Only the success flag is used; the body is read as object and dropped, so callers
            // get true or false with no server detail.
            WebResponse<object> response = client.Execute<object>(request);
            if (response.AccessSccuessed)
            {
                
                return true;
            }
            return false;
        }

        #endregion

        #region 修改作业
        /// <summary>
        /// 修改作业
        /// </summary>
        public bool hw_Edit(HomeWork hwork, List<HomeWorkDisAtt> HomeWorkDisAttList, string deviceId)
        {
            // Builds the same four joined attachment strings as Publish, with the same rules on
            // null and empty input.
            string fileName = "";
            string fileTitle = "";
            string relativeUrl = "";
            string size = "";

            foreach (HomeWorkDisAtt att in HomeWorkDisAttList)
            {
                fileName += String.Format("{0};", att.filename);
                fileTitle += String.Format("{0};", att.title);
                relativeUrl += String.Format("{0};", att.relativeUrl);
                size += String.Format("{0};", att.size);
            }

            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_Edit", "appRequest", RestSharp.Method.POST);
            // homeworkId is the one field Publish does not send; the rest of the parameter set is
            // identical.
            request.AddWebParam("homeworkId", hwork.homeworkId);
            request.AddWebParam("title", hwork.title);
            request.AddWebParam("deadLine", hwork.deadLine);
            request.AddWebParam("memo", hwork.memo);
            request.AddWebParam("owner", hwork.owner);
            request.AddWebParam("ownerId", hwork.ownerId);
            request.AddWebParam("sState", hwork.sState);
            request.AddWebParam("subject", hwork.subject);
            request.AddWebParam("subjectId", hwork.subjectId);
            request.AddWebParam("targetClasses", hwork.targetClasses.TrimEnd(';'));
            request.AddWebParam("targetClassIds", hwork.targetClassIds.TrimEnd(';'));
            request.AddWebParam("fileName", fileName.TrimEnd(';'));
            request.AddWebParam("fileTitle", fileTitle.TrimEnd(';'));
            request.AddWebParam("relativeUrl", relativeUrl.TrimEnd(';'));
            request.AddWebParam("size", size.TrimEnd(';'));
            request.AddWebParam("deviceId", deviceId);

            WebResponse<object> response = client.Execute<object>(request);
            if (response.AccessSccuessed)
            {

                return true;
            }
            return false;
        }

        #endregion

        #endregion

        #region Do作业

        #region 完成作业
        /// <summary>
        /// 完成作业
        /// </summary>
        public bool DoHomework(HomeWorkDistribute hwork, List<HomeWorkDisAtt> HomeWorkDisAttList, string deviceId)
        {
            string fileName = "";
            string fileTitle = "";
            string relativeUrl = "";
            string size = "";

            // Submitted attachments are flattened in the same way as in Publish: one
            // ';'-terminated entry per file, trimmed before sending.
            foreach (HomeWorkDisAtt att in HomeWorkDisAttList)
            {
                fileName += String.Format("{0};", att.filename);
                fileTitle += String.Format("{0};", att.title);
                relativeUrl += String.Format("{0};", att.relativeUrl);
                size += String.Format("{0};", att.size);
            }

            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            // Copies the distribution, homework, teacher, student and class identifiers and names
            // from hwork into the request.
            WebRequest request = WebRequest.Create("hw_Do", "appRequest", RestSharp.Method.POST);

            request.AddWebParam("distributeId", hwork.distributeId);
            request.AddWebParam("homeworkId", hwork.homeworkId);
            request.AddWebParam("teacher", hwork.teacher);
            request.AddWebParam("teacherId", hwork.teacherId);
            request.AddWebParam("title", hwork.title);
            request.AddWebParam("subject", hwork.subject);
            request.AddWebParam("subjectId", hwork.subjectId);

            request.AddWebParam("deadLine", hwork.deadLine);
            request.AddWebParam("publishTime", hwork.publishTime);
            request.AddWebParam("studentId", hwork.studentId);
            request.AddWebParam("student", hwork.student);
            request.AddWebParam("classId", hwork.classId);
            request.AddWebParam("className", hwork.className);
            // completeStatus is always sent as "1", whatever hwork holds; this method cannot send
            // any other value.
            request.AddWebParam("completeStatus", "1");
            request.AddWebParam("memo", hwork.memo);
            request.AddWebParam("fileName", fileName.TrimEnd(';'));
            request.AddWebParam("fileTitle", fileTitle.TrimEnd(';'));
            request.AddWebParam("relativeUrl", relativeUrl.TrimEnd(';'));
            request.AddWebParam("size", size.TrimEnd(';'));
            request.AddWebParam("deviceId", deviceId);

            // The body is ignored; true means only that the access succeeded.
            WebResponse<object> response = client.Execute<object>(request);
            if (response.AccessSccuessed)
            {
                
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region 查询DisID查询当前作业信息

        /// <summary>
        /// 查询DisID查询当前作业信息
        /// </summary>
        public HomeWorkDistributeResultCollections hw_QueryHomeWorkDisById(string distributeId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_QueryHomeWorkDisById", "appRequest", RestSharp.Method.POST);
            // distributeId is passed through unchecked; a null or unknown id is left to the server
            // to handle.
            request.AddWebParam("distributeId", distributeId);

            // No try/catch here, so exceptions from resolving or executing reach the caller, and a
            // failed access returns null.
            WebResponse<HomeWorkDistributeResultCollections> response = client.Execute<HomeWorkDistributeResultCollections>(request);
            if (response.AccessSccuessed)
            {
                HomeWorkDistributeResultCollections collection = response.Entity;
                return collection;
            }
            return null;
        }

        #endregion

        #region 查询作业ID查询当前作业信息

        /// <summary>
        /// 查询作业ID查询当前作业信息
        /// </summary>
        public GetComHomeWorkInfoByUserResult hw_QueryHomeWorkById(string homeworkId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_QueryHomeWorkById", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("homeworkId", homeworkId);

            // As with the other single-record queries, null means a failed access or a null
            // entity; the two cannot be told apart.
            WebResponse<GetComHomeWorkInfoByUserResult> response = client.Execute<GetComHomeWorkInfoByUserResult>(request);
            if (response.AccessSccuessed)
            {
                GetComHomeWorkInfoByUserResult result = response.Entity;
                return result;
            }
            return null;
        }

        #endregion

        #region 查询当前作业的班级，学生信息

        /// <summary>
        /// 查询当前作业的班级，学生信息
        /// </summary>
        public List<RelClassUser> hw_GetMemInfoList(string homeworkId, string classId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_GetMemInfoList", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("homeworkId", homeworkId);
            request.AddWebParam("classId", classId);
            // markStatus is fixed at "0"; callers cannot choose another value through this method.
            request.AddWebParam("markStatus", "0");           

            // The member list comes back as the raw entity; a failed access gives null, not an
            // empty list.
            WebResponse<List<RelClassUser>> response = client.Execute<List<RelClassUser>>(request);
            if (response.AccessSccuessed)
            {
                List<RelClassUser> ranges = response.Entity;
                return ranges;
            }
            return null;
        }

        #endregion

        #region 单个学生完成情况

        /// <summary>
        /// 单个学生完成情况
        /// </summary>
        public CheckHomeWork hw_GetComHomeWorkInfoByUser(string homeworkId, string classId, string studentId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_GetComHomeWorkInfoByUser", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("homeworkId", homeworkId);
            request.AddWebParam("classId", classId);
            request.AddWebParam("studentId", studentId);

            // All three identifiers are sent unchecked, and the CheckHomeWork result is returned
            // as the server sent it.
            WebResponse<CheckHomeWork> response = client.Execute<CheckHomeWork>(request);
            if (response.AccessSccuessed)
            {
                CheckHomeWork ranges = response.Entity;
                return ranges;
            }
            return null;
        }

        #endregion

        #region 批改作业
        #region 批改作业
        /// <summary>
        /// 批改作业
        /// </summary>
        public bool hw_Mark(string rank, string comment, HomeWorkComplete hHomeWorkComplete)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_Mark", "appRequest", RestSharp.Method.POST);

            // rank and comment come from the caller, while the three identifiers come from
            // hHomeWorkComplete; a null hHomeWorkComplete throws before any request is sent.
            request.AddWebParam("rank", rank);
            request.AddWebParam("comment", comment);
            request.AddWebParam("completeId", hHomeWorkComplete.completeId);
            request.AddWebParam("homeworkId", hHomeWorkComplete.homeworkId);
            request.AddWebParam("studentId", hHomeWorkComplete.studentId);


            // As in Publish, only the success flag is returned; the body is discarded.
            WebResponse<object> response = client.Execute<object>(request);
            if (response.AccessSccuessed)
            {

                return true;
            }
            return false;
        }




        #endregion
        #endregion

        #region 获取作业详情

        /// <summary>
        /// Fetches one completion record by completeId. It has no try/catch, so resolution or
        /// transport exceptions reach the caller, while a failed access returns null.
        /// </summary>
        public HomeWorkCompleteColection hw_QueryHomeWorkComById(string completeId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_QueryHomeWorkComById", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("completeId", completeId);

            WebResponse<HomeWorkCompleteColection> response = client.Execute<HomeWorkCompleteColection>(request);
            if (response.AccessSccuessed)
            {
                HomeWorkCompleteColection collection = response.Entity;
                return collection;
            }
            return null;
        }

        #endregion

        #region 查询当前班级完成情况统计
        /// <summary>
        /// 查询当前班级完成情况统计
        /// </summary>
        public HomeWorkStaClass hw_GetClassStaInfo(string homeworkId, string classId)
        {
            WebClient client = null;

            client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            WebRequest request = WebRequest.Create("hw_GetClassStaInfo", "appRequest", RestSharp.Method.POST);
            request.AddWebParam("homeworkId", homeworkId);
            request.AddWebParam("classId", classId);

            // The statistics object is returned exactly as deserialised; nothing is computed on
            // this side from homeworkId or classId.
            WebResponse<HomeWorkStaClass> response = client.Execute<HomeWorkStaClass>(request);
            if (response.AccessSccuessed)
            {
                HomeWorkStaClass collection = response.Entity;
                return collection;
            }
            return null;
        }
        #endregion
    }
}
