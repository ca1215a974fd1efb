/*
 * Builds a new, empty courseware project (ProjectModel). It fills the project's commidity with
 * fresh ids, type codes, dictionary names, timestamps and the current user, gives the teach
 * project the same id, and empties or creates the thumbnails folder. MakeCoverFile copies a
 * default image from the application folder to the project's cover path and returns that path.
 */
using System;
using System.IO;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.TeachModel;
using DorlaTo.Common.Global;
using DorlaTo.Common.SysDicHelper;
using DorlaTo.Common.FileHelper;

namespace DorlaTo.ModelService.TeachAction
{
    public class ProjectAction
    {
        public ProjectModel CreateProject()
        {
            ProjectModel mbook = new ProjectModel();
            var mbookOld = mbook.commidity;
            mbookOld.platform_id = Model.Database.commidity.GenerateEncKey(null);
            mbookOld.user_platform_id = GlobalVariant.Instance.User.id;
            // The id is built with MakePid only after platform_id and user_platform_id have been
            // set.
            mbookOld.id = mbookOld.MakePid();
            // 关联的内容id 由具体的方法赋值
            mbookOld.relation_com_id = string.Empty;
            mbookOld.com_name = "";

            // 商品类型
            mbookOld.com_type = 1000L;
            // If the dictionary has no name for the type, the name falls back to "课件"; the content
            // and user-group names below have no fallback and may stay empty.
            mbookOld.com_type_name = SysDicHelper.MapId2Name((int)mbookOld.com_type);
            // 最终用户找不到时 设置默认值
            if (string.IsNullOrEmpty(mbookOld.com_type_name))
              mbookOld.com_type_name = "课件";

            // 内容类型
            mbookOld.content_type = 181L;
            mbookOld.content_type_name = SysDicHelper.MapId2Name((int)mbookOld.content_type.Value);
            // 用户群类型
            mbookOld.usergroup_type = 195L;
            mbookOld.usergroup_name = SysDicHelper.MapId2Name((int)mbookOld.usergroup_type.Value);
            mbookOld.shelf_type = 0;
            mbookOld.price = (double)0;

            mbookOld.book_in_time = DateTime.Now.ToString("s");   // 入库时间
            mbookOld.modified_time = DateTime.Now.ToString("s"); // 修改时间
            mbookOld.importer = GlobalVariant.Instance.User.account;   // 数据入库人
            mbookOld.modifier = GlobalVariant.Instance.User.account;   // 数据修改人
            mbookOld.sys_version = "3.0.0.0";  // 数据产生的系统版本号
            mbookOld.download_times = 0;
            mbookOld.recommend = 0;
            mbookOld.imported_time = DateTime.Now.ToString("s");
            mbookOld.last_read_time = DateTime.Now.ToString("s");
            mbookOld.last_read_pageindex = 0;
            mbookOld.download_time = DateTime.Now.ToString("s");
            mbookOld.update_time = DateTime.Now.ToString("s");
            mbookOld.data_status = 0;

            var teachProject = mbook.Teach_project;
            // The teach project shares the commidity id, so both records refer to the same
            // project.
            teachProject.id = mbookOld.id;
            teachProject.tag = "http://teachproject.example/";

            // Clearing or creating the thumbnails folder means a new project never starts with old
            // thumbnails.
            FileHelper.ClearOrCreatePath(mbook.ThumbsDir);

            return mbook;
        }

        public string MakeCoverFile(BookModel bookModel)
        {
            // The source image lies under img\bookshelf in the application base directory, and it
            // overwrites whatever sits at the cover path.
            var srcFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "img", @"bookshelf\kejian_beike.png");
            FileHelper.CopyFile(srcFileName, bookModel.ConverFullFileName);
            return bookModel.ConverFullFileName;
        }
    }
}
