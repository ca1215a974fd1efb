/*
 * Moves a teaching project between a ProjectModel and the shared DbData held by the
 * TeachActionFactory in Factory, which must be set first. Save creates the paint, user resource
 * and thumbnail directories, then stages the commodity, project and default fill into DbData and
 * reports two progress steps. Save writes nothing to the database directly. Load rebuilds a
 * ProjectModel from the same DbData and loads the default fill through the factory's fill DAO,
 * using the project's def_page_fill_id.
 */
using log4net;
using DorlaTo.Common.FileHelper;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using WeifenLuo.WinFormsUI.Controls.ProgressBar;

namespace DorlaTo.ModelService.TeachAction.DaoAction
{
  //教学任务数据访问操作
    public class ProjectDao
    {
        private TeachActionFactory _factory;

        private static ILog _logger =LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
       //保存数据到数据库
        public void Save(ProjectModel projectModel, IProgress progress)
        {
            // Opens a two-step sub-section. Positions 0, 1 and 2 mark the start, the point after
            // the model update, and the end, and LeaveSubSection closes the section.
            progress.EnterSubSection(2);
            progress.SetDescription("保存工程数据...");
            //创建目录
            PreparePath(projectModel);
            progress.SetPos(0);
            //获取项目模型
            teach_project item =(teach_project) projectModel.CommidityEx;
            //默认页面填充id
            item.def_page_fill_id = projectModel.DefaultFillModel.Fill.id;
            progress.SetPos(1);
           //数据添加到DbData中
            Factory.DbData.commidity = projectModel.commidity;
            Factory.DbData.teach_project = projectModel.Teach_project;
            // The default fill id is written both to the CommidityEx project and to the project
            // staged in DbData, so DbData carries it even if those two differ.
            Factory.DbData.teach_project.def_page_fill_id = projectModel.DefaultFillModel.Fill.id;
            Factory.DbData.Addfill(projectModel.DefaultFillModel);
            progress.SetPos(2);
            progress.LeaveSubSection();
        }

        //准备保存数据目录
        public void PreparePath(ProjectModel projectModel)
        {
            //习题本资源目录
            FileHelper.CreateDirectoy(projectModel.GetPaintDir());
            //用户资源目录,比如图片放到该目录。
            FileHelper.CreateDirectoy(projectModel.GetUserResourceDir());
            //缩略图
            FileHelper.CreateDirectoy(projectModel.ThumbsDir);
        }

        //装载数据模型，commidity，project
        public ProjectModel Load()
        {
            ProjectModel projectModel =new ProjectModel();
            
            projectModel.commidity = Factory.DbData.commidity;
            projectModel.Teach_project =  Factory.DbData.teach_project;
            // If loading the fill fails, FillDao.Load returns null and DefaultFillModel stays
            // null.
            projectModel.DefaultFillModel = Factory.GetFillDao.Load(projectModel.Teach_project.def_page_fill_id);

            return projectModel;
        }
        //判断项目是否存在
        private teach_project FindPrject(string id)
        {
            teach_project project;
            ITeachProjectDao teachProjectDao = MyApp.Facade.DaoLayer().CreateTeachProjectDao();
            teachProjectDao.TryGetProject(p => p.id == id, out project);
            return project;
        }

        public TeachActionFactory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                _factory = value;
            }
        }
    }
}
