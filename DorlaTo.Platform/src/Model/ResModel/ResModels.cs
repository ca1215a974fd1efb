/*
 * Ties resource rows to their files and carries the data used when importing, searching for and
 * downloading resources. ResourceBase resolves a row's path against the user directory,
 * ResourceModel adds a size refresh, and the factory always builds a ResourceModel. ResourceVo
 * maps one to one onto the resource row through ToEntity.
 */
using System.Collections.Generic;
using System.IO;
using DorlaTo.Common.Global;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel.Vo;

namespace DorlaTo.Model.ResModel
{
    /// <summary>一条资源记录和它的文件（用户 resource 目录下的 res.path）。</summary>
    public class ResourceBase
    {
        public resource res { get; set; }

        /// <summary>
        /// Passed through unchanged by the factory and by TeachObjectBase.Clone.
        /// </summary>
        public string SignString { get; set; }

        public string GetFullFileName()
        {
            return GlobalVariant.Instance.UserDir + "resource\\" + res.path;
        }
    }

    public class ResourceModel : ResourceBase
    {
        /// <summary>
        /// Sets size to the file length, or to 0 when the file is missing; the row changes only in
        /// memory.
        /// </summary>
        public void RefreshSize()
        {
            string file = GetFullFileName();
            res.size = File.Exists(file) ? new FileInfo(file).Length : 0;
        }
    }

    public static class ResourceModelFactory
    {
        /// <summary>
        /// Always returns a ResourceModel, which lets callers cast the result back to that type, as
        /// Clone does.
        /// </summary>
        public static ResourceBase CreateResourceModel(resource res, string signString)
        {
            return new ResourceModel { res = res, SignString = signString };
        }
    }

    /// <summary>导入资源时的参数：所属的书、位置、页、章节、媒体类型</summary>
    public class ResourceParam
    {
        public BookModel BookModel { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>
        /// An int here, while the resource row stores is_hotzone as a nullable long.
        /// </summary>
        public int IsHotzone { get; set; }
        public long PageIndex { get; set; }
        public string ChapterId { get; set; }
        public string ChapterName { get; set; }
        public string MediaTypeId { get; set; }
        public string MediaTypeName { get; set; }
        public string DefExtName { get; set; }
    }

    public enum ResourceSearchType
    {
        PUBLIC,
        PRIVATE,
        OTHER,
        UCSearch,
        UCCourseSearch,
        UCClassSpeedSearch,
        UCClassSpeedSearchNew
    }

    /// <summary>资源检索结果的一项</summary>
    public class ResourceSearchVo
    {
        public string resource_id { get; set; }
        public long shipper_id { get; set; }
        public string shiper { get; set; }
        public string title { get; set; }
        public string format_name { get; set; }
        public string type_content { get; set; }
        public string type_content_id { get; set; }
        public string DownLoadUrl { get; set; }
    }

    public class ResourceDownloadInfo
    {
        public ResourceSearchType type { get; set; }
        public ResourceSearchVo vo { get; set; }
    }

    /// <summary>一次下载的参数，随下载任务传到完成回调</summary>
    public class ResourceDownloadArgs
    {
        public string downloadType { get; set; }
        public ResourceVo vo { get; set; }
        public string guid { get; set; }
        public string filename { get; set; }
        public string resId { get; set; }
        public string orgId { get; set; }
        public string orgName { get; set; }
        public int resLibId { get; set; }
        public int ownerHashCode { get; set; }
    }
}

namespace DorlaTo.Model.ResModel.Vo
{
    public class ResourceVo
    {
        /// <summary>
        /// Becomes resource.id, which DbDatasSerializer.Addresource uses to skip duplicates.
        /// </summary>
        public string id { get; set; }
        public string title { get; set; }
        public string resType { get; set; }
        public string resTypeName { get; set; }
        public string resFormat { get; set; }
        public string formatName { get; set; }
        /// <summary>
        /// A byte count copied straight into resource.size; RefreshSize can later replace it with
        /// the file's actual length.
        /// </summary>
        public long size { get; set; }
        public string createTime { get; set; }
        public string lastChangeTime { get; set; }
        public string userPlatformId { get; set; }
        public string resContentType { get; set; }
        public string resContentTypeName { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public bool isHotzone { get; set; }
        /// <summary>
        /// Becomes resource.index_id, the page index that GetResourcesCallback matches.
        /// </summary>
        public long indexId { get; set; }
        public string chapterId { get; set; }
        public string chapterName { get; set; }
        public string resMediaType { get; set; }
        public string resMediaTypeName { get; set; }
        public string commidityId { get; set; }
        public string commidityPlatformId { get; set; }
        /// <summary>
        /// Copied as is into resource.path, which GetFullFileName treats as relative to the user's
        /// resource folder.
        /// </summary>
        public string path { get; set; }
        public string filename { get; set; }
        public string bookName { get; set; }

        /// <summary>
        /// Copies each resource column from the matching camelCase field. isHotzone true becomes
        /// is_hotzone 1, and false becomes null rather than 0.
        /// </summary>
        public resource ToEntity()
        {
            return new resource
            {
                id = id,
                title = title,
                res_type = resType,
                res_type_name = resTypeName,
                res_format = resFormat,
                format_name = formatName,
                size = size,
                create_time = createTime,
                last_change_time = lastChangeTime,
                user_platform_id = userPlatformId,
                res_content_type = resContentType,
                res_content_type_name = resContentTypeName,
                x = x,
                y = y,
                width = width,
                height = height,
                is_hotzone = isHotzone ? (long?)1 : null,
                index_id = indexId,
                chapter_id = chapterId,
                chapter_name = chapterName,
                res_media_type = resMediaType,
                res_media_type_name = resMediaTypeName,
                commidity_id = commidityId,
                commidity_platform_id = commidityPlatformId,
                path = path,
                filename = filename,
                book_name = bookName
            };
        }
    }

    /// <summary>下载资源的 FTP 信息</summary>
    public class ResDownVo
    {
        public string ftpUser { get; set; }
        public string ftpPWD { get; set; }
        public string ftpHost { get; set; }
        public int ftpPort { get; set; }
        public string relativeURL { get; set; }
        public string resID { get; set; }
    }

    public class CheckResStatusItem
    {
        public bool info { get; set; }
    }

    /// <summary>购买检查的结果</summary>
    public class CheckResStatusResult
    {
        public List<CheckResStatusItem> result { get; set; }
    }
}
