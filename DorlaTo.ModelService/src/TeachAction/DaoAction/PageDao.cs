/*
 * Stores page models as teach_page rows with their background fill through Factory.DbData, and
 * rebuilds the pages of a flow node with thumbnail and fill. DeletByNode removes each page of a
 * node together with its fill.
 */
using System;
using System.Linq;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.Database;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model;
using System.IO;
using log4net;
using DorlaTo.Platform.Core.Service;
using System.Reflection;
namespace DorlaTo.ModelService.TeachAction.DaoAction
{
    public class PageDao
    {
        private TeachActionFactory factory;
         static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public TeachActionFactory Factory
        {
            get { return factory; }
            set { factory = value; }
        }
        /// <summary>
        /// Copies the model state into its row, then adds the page with a generated PID before
        /// adding the fill.
        /// </summary>
        public void Save(PageModel page)
        {
            page.Teach_page.back_fill_id = page.FillModel.Fill.id;
            page.Teach_page.flow_node_id = page.NodeModelValue.NodeId;
            page.Teach_page.page_index = page.Index;
            // Only the file name is kept; for example ".../thumbs/p1.png" is stored as "p1.png",
            // and Load joins it to the book's ThumbsDir.
            page.Teach_page.thumbFileName = Path.GetFileName(page.ImagePath);
            page.Teach_page.back_fill_id = page.FillModel.Fill.id;
            this.Factory.DbData.Addteach_page(this.Factory.GeneratePID<PageModel>(page));
            this.Factory.DbData.Addfill(page.FillModel);
        }

        /// <summary>
        /// Requires the node's project to be a BookModel, because the thumbnail directory is read
        /// through that cast.
        /// </summary>
        public PageModel[] Load(NodeModel node)
        {

            var pages = this.Factory.DbData.GetPagesCallback(node);
            int i = 0;
            var arr = new PageModel[pages.Count()];
            foreach (var item in pages)
            {
                PageModel itemPageModel = new PageModel();
                itemPageModel.Teach_page = item;
                itemPageModel.NodeModelValue = node;
                // The extension row is found by the row's runtime type name and id. It supplies
                // the PID and the extra properties parsed from ext0.
                var tableExtension = Factory.DbData.FindTableExtension(t => t.tableName == item.GetType().Name && t.tableValue == item.id);
                itemPageModel.PID = tableExtension.id;
                Factory.DbData.ObjectPropertyFromString(itemPageModel, tableExtension.ext0);
                var thumb = Path.Combine(((BookModel)itemPageModel.NodeModelValue.ProjectModelValue).ThumbsDir, itemPageModel.
                    Teach_page.thumbFileName);
                itemPageModel.SetThumb(thumb);
                arr[i++] = itemPageModel;
                // The fill is loaded after the model is placed in the array, which still works
                // because the array holds the same reference.
                itemPageModel.FillModel = this.Factory.GetFillDao.Load(itemPageModel.Teach_page.back_fill_id);
            }
            return arr;
        }

        public void DeletByNode(teach_flow_node node)
        {
            var daoPage = DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateTeachPageDao();
            var pages = daoPage.GetPagesByCriteria(p => p.flow_node_id == node.id);
            FillDao fillDaoAction = new FillDao();
            foreach (var item in pages)
            {
                // Each page's fill is deleted by its back_fill_id before the page row, using a new
                // FillDao rather than the Factory's.
                fillDaoAction.DeletById(item.back_fill_id);
                daoPage.DeletePage(item);
            }
        }
    }

}
