/*
 * Shows network resource search results in a grid and lets the user drag a row out or ask for a
 * preview. The list is held in reslist. Resources, RefreshList, Insert, Delete, Clear and
 * CurrentPage change the list or the page and then call RefreshGridView, which rebuilds every row
 * and shows a centered placeholder picture when the list is empty. VisualType decides whether the
 * source column is shown and which ResourceSearchType a dragged row carries. searchType, fixed at
 * construction, picks the empty-list picture. A left press on any column except preview starts a
 * drag, and a click on the preview column raises PreViewEvent for previewable formats.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DorlaTo.Model.Database;
using DorlaTo.Common.Res;
using DorlaTo.Common.CustomDataGirdViewCell;
using DorlaTo.Common;
using DorlaTo.Model.ResModel;
using DorlaTo.ModelService.ServiceEventArgs;

using DorlaTo.Common.ResManager;
namespace DorlaTo.ModelService.ResAction
{
    public partial class NetworkResourceManager :UserControl,INetworkResourceManager
    {
        public delegate void ResourcePreViewHandler(object sender, PreViewEventArgs e);
        /// <summary>
        /// Raised from resGridView_CellClick only for a previewable row; with no subscriber a
        /// preview click does nothing.
        /// </summary>
        public event ResourcePreViewHandler PreViewEvent=null;

        /// <summary>
        /// One shared tooltip for the no-preview hint; it is hidden before each new show, so only
        /// one hint is visible at a time.
        /// </summary>
        ToolTip tip = new ToolTip();

    
        public NetworkResourceManager(ManagerType type, NetworkType searchType)
        {
            InitializeComponent();
            this.searchType = searchType;

            this.visualType = type;
            // Runs after InitializeComponent because the source column must exist before its
            // visibility is set.
            this.ChangeGridViewColumn(this.visualType);
        }

        #region  公开属性
        /// <summary>
        /// Setting the type re-applies column visibility and also changes the search type given to
        /// rows dragged afterwards.
        /// </summary>
        public ManagerType VisualType
        {
            set 
            {
                this.visualType = value;
                this.ChangeGridViewColumn(this.visualType);
            }
            get
            {

                return this.visualType;
            }
        }

      
        /// <summary>
        /// The setter keeps the given list reference itself and redraws at once, so later Insert,
        /// Delete and Clear calls act on that same list object.
        /// </summary>
        public List<ResourceSearchVo> Resources
        {
            set 
            {
                this.reslist = value;
                this.RefreshGridView();
            }
            get
            {
                return this.reslist;
            }
        }


        /// <summary>
        /// Only stored; the new size takes effect on the next redraw.
        /// </summary>
        public int PageSize
        {
            get
            {
                return this.pagesize;
            }
            set
            {
                this.pagesize = value;
            }
        }
        /// <summary>
        /// Redraws after setting, since the number of rows shown depends on the page.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return this.currentpage;
            }
            set
            {
                this.currentpage = value;
                this.RefreshGridView();
            }
        }
        /// <summary>
        /// Stored only; RefreshGridView does not read it.
        /// </summary>
        public int Total
        {
            get
            {
                return this.totalpage;
            }
            set
            {
                this.totalpage = value;
            }
        }

       

        #endregion

        #region 公开方法

        /// <summary>
        /// Empties the current list in place, so a list passed in through Resources is emptied too.
        /// It then resets both page counters to 1 and redraws, which brings up the empty picture.
        /// </summary>
        public void Clear()
        {
            this.reslist.Clear();
            this.totalpage = 1;
            this.currentpage = 1;
            this.RefreshGridView();
        }


        /// <summary>
        /// Matches by resource_id, not by reference, so the passed items need not be the same
        /// objects; ids that are not present are skipped.
        /// </summary>
        public void Delete(IList<ResourceSearchVo> list)
        {
            ResourceSearchVo vo;
            foreach (ResourceSearchVo v in list)
            {
                vo = this.reslist.Where(s => s.resource_id == v.resource_id).FirstOrDefault();
                if (vo!=null)
                    this.reslist.Remove(vo);
            }
            this.RefreshGridView();
        }

        /// <summary>
        /// Adds only items whose resource_id is not yet listed; if the input holds one id twice,
        /// the second is skipped because the first was just added.
        /// </summary>
        public void Insert(IList<ResourceSearchVo> list)
        {
            ResourceSearchVo vo;
            foreach (ResourceSearchVo v in list)
            {
                vo = this.reslist.Where(s => s.resource_id == v.resource_id).FirstOrDefault();
                if (vo == null)
                    this.reslist.Add(v);
            }
            this.RefreshGridView();
        }


        public void RefreshList(IList<ResourceSearchVo> list)
        {
            // Takes the given list by reference in place of the current one, then redraws.
            this.reslist = list as List<ResourceSearchVo>;
            this.RefreshGridView();
        }

        #endregion

        #region 私有控制


        /// <summary>
        /// Rebuilds the grid from reslist. When it is called off the UI thread, it re-runs itself
        /// on the UI thread through Invoke.
        /// </summary>
        private void RefreshGridView()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.RefreshGridView));
            }
            else
            {

                // For an empty list, the placeholder's size and image depend on searchType.
                if (this.reslist.Count == 0)//空的情况
                {
                    if (this.searchType == NetworkType.NONE)
                    {
                        this.alarmPic.Width = 212;
                        this.alarmPic.Height = 243;
                        // Centering example: at the default 464x594 size, a 212x243 picture goes
                        // to ((464-212)/2, (594-243)/2) = (126, 175).
                        this.alarmPic.Location = new Point((this.Width - this.alarmPic.Width) / 2, (this.Height - this.alarmPic.Height) / 2);
                        this.alarmPic.Image = ImageResource.read_resourcemanager_netManager_netres_no;
                    }
                    else
                    {
                        this.alarmPic.Width = 238;
                        this.alarmPic.Height = 212;
                        this.alarmPic.Location = new Point((this.Width - this.alarmPic.Width) / 2, (this.Height - this.alarmPic.Height) / 2);
                        this.alarmPic.Image = ImageResource.read_resourcemanager_netManager_ressearch_no;
                    }
                    this.alarmPic.Visible = true;

                    // Keeps the picture above the docked grid that fills the whole control.
                    this.alarmPic.BringToFront();
                }
                else this.alarmPic.Visible = false;


                // Rows are cleared and re-added from index 0, so row i always matches reslist[i];
                // the mouse handlers rely on this when they index reslist by RowIndex.
                this.resGridView.Rows.Clear();
                // endidx is the last list index up to the end of the current page, capped by the
                // list size. For example, with 50 items and page size 20, page 2 gives 39 and
                // items 0 to 39 are added, while page 3 gives 49. An empty list gives -1 and adds
                // no rows.
                int endidx = this.reslist.Count <= (this.currentpage * this.pagesize) ? this.reslist.Count - 1 : (this.currentpage * this.pagesize - 1);
                for (int i = 0; i <= endidx; i++)
                {
                    this.resGridView.Rows.Add();
                    // The name column uses the custom cell type, so the cell is read as
                    // TextAndImageCell to set both the title and the icon.
                    TextAndImageCell rescell = this.resGridView.Rows[i].Cells[this.resName.Name] as TextAndImageCell;
                    rescell.Value = reslist[i].title;
                    // With no format name the cell gets no icon; otherwise the format's image is
                    // scaled to 16x16.
                    if (this.reslist[i].format_name != null)
                        rescell.Image = new Bitmap(ResImageHelper.GetInstance().GetImageByFormat(this.reslist[i].format_name), new Size(16, 16));
                    //预览
                    DataGridViewImageCell pre = this.resGridView.Rows[i].Cells[this.PreView.Name] as DataGridViewImageCell;
                    // Uses the same CheckPreview test as the click and tooltip handlers, so the
                    // icon matches whether a click will raise a preview.
                    if (ResourceHelper.CheckPreview(this.reslist[i].format_name))
                        pre.Value = ImageResource.read_resourcemanager_netManager_preview;
                    else pre.Value = ImageResource.read_resourcemanager_netManager_unpreview;

                    //类型
                    DataGridViewTextBoxCell typecell=this.resGridView.Rows[i].Cells[this.resType.Name] as DataGridViewTextBoxCell;
                    typecell.Value = this.reslist[i].type_content;

                    //来源
                    DataGridViewTextBoxCell scell = this.resGridView.Rows[i].Cells[this.source.Name] as DataGridViewTextBoxCell;
                    scell.Value = this.reslist[i].shiper;
                }
            }
        }

        private void ChangeGridViewColumn(ManagerType type)
        {
            // PUBLIC hides the source column; every other type shows it.
            if(type==ManagerType.PUBLIC)
                this.source.Visible=false;
            else this.source.Visible=true;
        }


        #endregion
        #region 私有变量
        /// <summary>
        /// Starts empty so RefreshGridView and Clear have a list before Resources is ever set.
        /// </summary>
        private List<ResourceSearchVo> reslist = new List<ResourceSearchVo>();//资源信息




        private int pagesize = 20;//每页大小
        private int currentpage = 1;//当前页面
        private int totalpage = 1;//总页数
        private ManagerType visualType = ManagerType.PUBLIC;
        private NetworkType searchType = NetworkType.NONE;
        #endregion

        private void NetworkResourceManager_Resize(object sender, EventArgs e)
        {
            // Keeps the empty-list picture centered on resize, using the same formula as
            // RefreshGridView.
            this.alarmPic.Location = new Point((this.Width - this.alarmPic.Width) / 2, (this.Height - this.alarmPic.Height) / 2);
        }

        private void resGridView_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Column 1 is the preview column (order: name, preview, type, source), so presses
                // there are left to CellClick; header presses have RowIndex -1 and are ignored.
                if (e.RowIndex > -1 && e.ColumnIndex!=1)
                {
                    ResourceDownloadInfo info = new ResourceDownloadInfo();
                    info.vo = this.reslist[e.RowIndex];
                    // Maps the manager type to the search type carried with the drag data; any
                    // value not listed leaves info.type at its default.
                    switch (this.visualType)
                    {
                        case ManagerType.PUBLIC:
                            info.type = ResourceSearchType.PUBLIC;
                            break;
                        case ManagerType.PRIVATE:
                            info.type = ResourceSearchType.PRIVATE;
                            break;
                        case ManagerType.OTHER:
                            info.type = ResourceSearchType.OTHER;
                            break;

                    }
                    // DoDragDrop returns only when the drag ends; the drop target receives the
                    // ResourceDownloadInfo as its data.
                    this.DoDragDrop(info, DragDropEffects.All);//拖动过程准备



                }

            }

        }

        private void resGridView_DragEnter(object sender, DragEventArgs e)
        {
            // Anything dragged over the grid shows a copy cursor, whatever the data.
            e.Effect = DragDropEffects.Copy;
        }

        private void resGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only preview-column clicks in data rows, and only for formats CheckPreview accepts,
            // raise the event; its ResourceDownloadInfo carries the row but no type.
            if (e.RowIndex > -1 && e.ColumnIndex ==1)
            {

                if (this.PreViewEvent != null)
                {
                    if (ResourceHelper.CheckPreview( this.reslist[e.RowIndex].format_name)) {
                        ResourceDownloadInfo info = new ResourceDownloadInfo();
                        info.vo = this.reslist[e.RowIndex];
                        this.PreViewEvent(this, new PreViewEventArgs(info));

                    }
                    
                }
            }

        }

        private void resGridView_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Hides any earlier hint, then shows the unsupported-preview text at the mouse
            // position only for rows whose format fails CheckPreview.
            if(e.ColumnIndex==1&&e.RowIndex>-1)
            {
                this.tip.Hide(this);
                if(!ResourceHelper.CheckPreview(this.reslist[e.RowIndex].format_name))
                tip.Show("此资源类型暂不支持预览", this, this.PointToClient(Control.MousePosition));
            }
        }

       


    }
}
