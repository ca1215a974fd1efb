/*
 * Fetches book records from the server through a WebClient resolved from the container and turns
 * them into local commidity and commidity_book database models. GetServerCommity looks a record up
 * by platform id and GetServerCommityEx looks one up by ISBN. Each posts one request, takes the
 * first entry of the returned list, and yields null when the call fails or the list is empty.
 * GetcommiditySvr and the out overload of GetServerCommityEx then pass the result through
 * GetcomFormcomsvr, which fills local-only fields with defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using DorlaTo.Model.ServerModel;
using Unity;
using DorlaTo.Model.Database;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.ModelService.ServerDataService
{
    public class CommitySvrManager
    {
        /// <summary>
        /// Returns null when the server has no match; otherwise returns the mapped record, whose id
        /// and platform_id both equal the server's com_id.
        /// </summary>
        public DorlaTo.Model.Database.commidity GetcommiditySvr(string platform_id)
        {
            commitySvr comsvr = GetServerCommity(platform_id);
            try
            {
                if(comsvr!=null)
                {
                    commidity com = GetcomFormcomsvr(comsvr);
                    return com;
                }
                else
                    return null;
            }
            catch(Exception)
            {
                throw;
            }
           
        }

        /// <summary>
        /// Copies catalogue fields straight across and resets local state: data_status becomes 1
        /// and the last read page becomes 0. The download, import, last read and update times, the
        /// licence path and the user id become empty strings. A null or empty relation_com_id also
        /// becomes an empty string.
        /// </summary>
        private commidity GetcomFormcomsvr(commitySvr comsvr)
        {
            return new commidity()
            {
                book_edtion = comsvr.book_edtion,
                book_edtion_id = comsvr.book_edtion_id,
                book_in_time = comsvr.book_in_time,
                com_name = comsvr.com_name,
                com_order = comsvr.com_order,
                com_type = comsvr.com_type,
                com_type_name = comsvr.com_type_name,
                content_type = comsvr.content_type,
                content_type_name = comsvr.content_type_name,
                contentgroup_type = comsvr.contentgroup_type,
                contentgroup_type_name = comsvr.contentgroup_type_name,
                data_status = 1,
                download_time = "",
                download_times = comsvr.download_times,
                fascicule = comsvr.fascicule,
                fascicule_id = comsvr.fascicule_id,
                filename = comsvr.filename,
                format = comsvr.format,
                format_name = comsvr.format_name,
                grade_level = comsvr.grade_level,
                grade_level_id = comsvr.grade_level_id,
                id = comsvr.com_id,
                platform_id = comsvr.com_id,
                imported_time = "",
                importer = comsvr.importer,
                keywords = comsvr.keywords,
                last_read_pageindex = 0,
                last_read_time = "",
                licensed_path = "",
                md5 = comsvr.md5,
                modified_time = comsvr.modified_time,
                modifier = comsvr.modifier,
                phase = comsvr.phase,
                phase_id = comsvr.phase_id,
                praise_degree = comsvr.praise_degree,
                price = comsvr.price,
                publisher = comsvr.publisher,
                publisher_id = comsvr.publisher_id,
                recommend = comsvr.recommend,
                relation_com_id = string.IsNullOrEmpty(comsvr.relation_com_id)?"":comsvr.relation_com_id,
                remark = comsvr.remark,
                shelf_time = comsvr.shelf_time,
                shelf_type = comsvr.shelf_type,
                shelfer = comsvr.shelfer,
                size = comsvr.size,
                subject = comsvr.subject,
                subject_id = comsvr.subject_id,
                sys_version = comsvr.sys_version,
                update_time = "",
                user_platform_id = "",
                usergroup_name = comsvr.usergroup_name,
                usergroup_type = comsvr.usergroup_type
            };
        }

        public commitySvr GetServerCommity(string platform_id)
        {
            // The id is wrapped in single quotes, so abc is sent as 'abc' under _APP_BOOK_IDS.
            string strBooKIds = string.Format("'{0}'", platform_id);
            Platform.Core.App.WebClient webClient = null;
            // A WebClient is resolved from the Unity container on every call rather than kept in a
            // field.
            webClient = UnityContainerExtensions.Resolve<Platform.Core.App.WebClient>(MyApp.ServiceLocator.GetInstance<IUnityContainer>());
            DorlaTo.Platform.Core.App.WebRequest request = Platform.Core.App.WebRequest.Create("sh_GetCommidityBookList", "appRequest", Method.POST);
            request.AddWebParam("_APP_BOOK_IDS", strBooKIds);
            DorlaTo.Platform.Core.App.WebResponse<List<commitySvr>> responseSvr = webClient.Execute<List<commitySvr>>(request);
            // Only the first record of a successful response is used; a failed call, a null list
            // or an empty list all give null.
            if (responseSvr.AccessSccuessed)
            {
                var comlist = responseSvr.Entity;
                if (comlist != null && comlist.Count > 0)
                {
                    return comlist.First();
                }
            }
            return null;
        }

        /// <summary>
        /// Looks a book up by ISBN through the book_BookInfoISBN request and returns null when the
        /// call fails or no record comes back.
        /// </summary>
        public commityExSvr GetServerCommityEx(string isbn)
        {
            Platform.Core.App.WebClient webClient = null;
            webClient = UnityContainerExtensions.Resolve<Platform.Core.App.WebClient>(MyApp.ServiceLocator.GetInstance<IUnityContainer>());
            DorlaTo.Platform.Core.App.WebRequest request = Platform.Core.App.WebRequest.Create("book_BookInfoISBN", "appRequest", Method.POST);
            request.AddWebParam("isbn", isbn);
            // Unlike GetServerCommity, this response wraps its records in the result list of a
            // commityExMsg.
            DorlaTo.Platform.Core.App.WebResponse<commityExMsg> responseSvr = webClient.Execute<commityExMsg>(request);
            if (responseSvr.AccessSccuessed)
            {
                commityExMsg resultmsg = responseSvr.Entity;
                var comlist = resultmsg.result;
                if (comlist != null && comlist.Count > 0)
                {
                    return comlist.First();
                }
            }
            return null;
        }

        /// <summary>
        /// Fills com and combook from the ISBN lookup and returns true. When nothing is found it
        /// returns false, and both outs are fresh empty instances rather than null, so callers can
        /// read them without a null check.
        /// </summary>
        public bool GetServerCommityEx(string isbn, out commidity com, out commidity_book combook)
        {
            com = new commidity();
            combook = new commidity_book();

            var commity=GetServerCommityEx(isbn);
            if(commity!=null)
            {
                // The record goes through the same GetcomFormcomsvr mapping as the platform-id
                // lookup, so the local defaults match.
                com = GetcomFormcomsvr(commity);

                // combook reuses com's id and platform_id, which ties the book row to the
                // commidity row by the server's com_id. Page indexes, page count and printed time
                // stay null when absent and otherwise become long?.
                combook = new commidity_book()
                {
                    content_page_index = commity.content_page_index==null?null:(long?)commity.content_page_index,
                    def_page_index = commity.def_page_index == null ? null : (long?)commity.def_page_index,
                    has_version = commity.has_version,
                    id = com.id,
                    isbn = commity.isbn,
                    language = commity.language,
                    version_of = commity.version_of,
                    platform_id = com.platform_id,
                    leaner = commity.leaner,
                    main_creator = commity.main_creator,
                    pagecount = commity.pagecount == null ? null : (long?)commity.pagecount,
                    pagesize = commity.pagesize,
                    printed_time = commity.printed_time==null?null:(long?)commity.printed_time,
                    printedinfo = commity.printedinfo,
                    printedinfo_id = commity.printedinfo_id,
                    publisher_book_description = commity.publisher_book_description,
                    replaced_by = commity.replaced_by,
                    replaces = commity.replaces,
                    rightinfo = commity.rightinfo,
                    title = commity.title,
                    uri = commity.uri,
                };
                return true;
            }
            else
            return false;
        }
       
    }

}
