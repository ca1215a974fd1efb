/*
 * Object model of a teaching project built on its database rows. A ProjectModel owns a FlowImpl of
 * NodeModels, each NodeModel owns a PageImpl of PageModels, and each PageModel owns an
 * ObjCollection of TeachObjectBase items whose data lives in a resource row and file. The
 * back-references from node to project, page to node and object to page must be set for
 * ProjectModelValue and the DbDatasSerializer lookups to work. Every model derives from
 * DependencyProperty, whose PID is the id of its extension row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DorlaTo.Common.Global;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;

namespace DorlaTo.Model
{
    /// <summary>教学模型的公共基类：PID 为其扩展行（table_extension）的 id。与 WPF 无关。</summary>
    public class DependencyProperty
    {
        public string PID { get; set; }
    }
}

namespace DorlaTo.Model.TeachModel
{
    /// <summary>教学项目（com_type 1000）：流程节点、页面和页面上的对象。</summary>
    public class ProjectModel : BookModel
    {
        public ProjectModel()
        {
            commidity = new commidity();
            Teach_project = new teach_project();
            FlowImpl = new FlowImpl();
        }

        /// <summary>
        /// Fixed at 1000 for every project instance.
        /// </summary>
        public override long com_type { get { return 1000L; } }

        /// <summary>
        /// Stored in the base CommidityEx. The getter uses as, so it returns null if CommidityEx
        /// holds some other type.
        /// </summary>
        public teach_project Teach_project
        {
            get { return CommidityEx as teach_project; }
            set { CommidityEx = value; }
        }

        public FillModel DefaultFillModel { get; set; }

        public FlowImpl FlowImpl { get; set; }

        public string Name
        {
            get { return commidity.com_name; }
        }

        public string GetPaintDir()
        {
            return GetResurceCommidityIDDir() + "\\paint";
        }
    }

    /// <summary>项目的流程：节点列表</summary>
    public class FlowImpl
    {
        public FlowImpl()
        {
            NodeList = new List<NodeModel>();
        }

        public List<NodeModel> NodeList { get; set; }
    }

    /// <summary>节点的页面列表</summary>
    public class PageImpl
    {
        public PageImpl()
        {
            PageList = new List<PageModel>();
        }

        public List<PageModel> PageList { get; set; }
    }

    public class NodeModel : DependencyProperty
    {
        public NodeModel()
        {
            Teach_flow_node = new teach_flow_node();
            PageImpl = new PageImpl();
        }

        public teach_flow_node Teach_flow_node { get; set; }

        /// <summary>
        /// Not copied into Teach_flow_node.node_index, which is the value GetFlowNodeCallback sorts
        /// on, so keep both in step when reordering.
        /// </summary>
        public int Index { get; set; }

        public string NodeName { get; set; }

        public ProjectModel ProjectModelValue { get; set; }

        public PageImpl PageImpl { get; set; }

        /// <summary>
        /// DbDatasSerializer matches this id against teach_page.flow_node_id and
        /// resource.chapter_id.
        /// </summary>
        public string NodeId
        {
            get { return Teach_flow_node.id; }
        }
    }

    public class PageModel : DependencyProperty
    {
        public PageModel()
        {
            Teach_page = new teach_page();
            Objects = new ObjCollection();
        }

        public teach_page Teach_page { get; set; }

        public FillModel FillModel { get; set; }

        public NodeModel NodeModelValue { get; set; }

        /// <summary>
        /// Zero-based, so Index 0 shows as PageNumber 1. GetResourcesCallback matches it against
        /// resource.index_id.
        /// </summary>
        public int Index { get; set; }

        public int PageNumber
        {
            get { return Index + 1; }
        }

        /// <summary>
        /// Set only through SetThumb, which leaves Teach_page.thumbFileName untouched. Its private
        /// setter also keeps it out of the JSON that ObjectPropertyToString writes.
        /// </summary>
        public string ImagePath { get; private set; }

        public ObjCollection Objects { get; set; }

        public void SetThumb(string fileName)
        {
            ImagePath = fileName;
        }
    }

    /// <summary>页面上的对象集合</summary>
    public class ObjCollection : List<TeachObjectBase>
    {
    }

    /// <summary>填充（背景）：一条 fill 记录和它引用的资源</summary>
    public class FillModel : DependencyProperty
    {
        public FillModel()
        {
            Fill = new fill();
        }

        public fill Fill { get; set; }

        public ResourceModel Resource { get; set; }
    }

    /// <summary>控件类型的元数据：类型 id、显示名、能展示的扩展名</summary>
    public class TeachControlMeta
    {
        public TeachControlMeta()
        {
            ExtNames = new List<string>();
        }

        public string TypeID { get; set; }

        public string DisplayName { get; set; }

        public List<string> ExtNames { get; set; }
    }

    /// <summary>页面上的教学对象；数据保存在它的资源（resource 行和文件）里。</summary>
    public class TeachObjectBase : DependencyProperty
    {
        /// <summary>
        /// Static and writable. GetObjectCallback looks up property rows by this name, so changing
        /// it changes which row is found.
        /// </summary>
        public static string TabIndexName = "TabIndex";

        private ProjectModel projectModel;

        public string ObjTypeID { get; set; }

        public string Name { get; set; }

        public int TabIndex { get; set; }

        public Point Location { get; set; }

        public Size Size { get; set; }

        public PageModel PageModel { get; set; }

        public ResourceModel ResourceModel { get; set; }

        public teach_object_property ObjProptrey { get; set; }

        public TeachControlMeta TeachControlMetaValue { get; set; }

        /// <summary>
        /// A value set explicitly wins. Otherwise it is read through PageModel and its node, and it
        /// is null when any link in that chain is missing.
        /// </summary>
        public ProjectModel ProjectModelValue
        {
            get
            {
                if (projectModel == null && PageModel != null && PageModel.NodeModelValue != null)
                    return PageModel.NodeModelValue.ProjectModelValue;
                return projectModel;
            }
            set { projectModel = value; }
        }

        /// <summary>
        /// Returns 0 both for the first page and for an object with no page.
        /// </summary>
        public int PageIndex
        {
            get { return PageModel == null ? 0 : PageModel.Index; }
        }

        public string ResourceFileName
        {
            get { return ResourceModel == null ? null : ResourceModel.GetFullFileName(); }
        }

        /// <summary>
        /// 复制对象：新对象取 objPid，资源复制为 id 为 resPid 的新记录（文件一并复制），属性行重新生成。
        /// </summary>
        public virtual TeachObjectBase Clone(string objPid, string resPid)
        {
            // MemberwiseClone is shallow: PageModel, TeachControlMetaValue and subclass data such
            // as TableModel are shared with the original, not copied.
            var obj = (TeachObjectBase)MemberwiseClone();
            obj.PID = objPid;
            // Cleared so the clone does not carry the original's property row id.
            // Addteach_object_property removes rows by id and would otherwise replace the
            // original's row.
            obj.ObjProptrey = null;
            if (ResourceModel != null)
            {
                var res = new resource();
                res.Copy(ResourceModel.res);
                res.id = resPid;
                // For filename abc.png, path p\abc.png and resPid r2, the copy gets r2.png and
                // p\r2.png; a path with no folder gives just r2.png.
                string ext = Path.GetExtension(ResourceModel.res.filename);
                res.filename = resPid + ext;
                string dir = Path.GetDirectoryName(ResourceModel.res.path);
                res.path = string.IsNullOrEmpty(dir) ? res.filename : dir + "\\" + res.filename;
                obj.ResourceModel = (ResourceModel)ResourceModelFactory.CreateResourceModel(res, ResourceModel.SignString);
                string src = ResourceModel.GetFullFileName();
                // With no source file nothing is copied, and the new row points at a file that
                // does not exist. An existing destination file is overwritten.
                if (File.Exists(src))
                    File.Copy(src, obj.ResourceModel.GetFullFileName(), true);
            }
            return obj;
        }
    }
}

namespace DorlaTo.Model.TeachModel.Object
{
    public class TextObject : TeachObjectBase
    {
        public string Rtf { get; set; }

        /// <summary>
        /// IntPtr is excluded from the JSON extension, so the handle is never saved.
        /// </summary>
        public IntPtr RTextHandle { get; set; }
    }

    /// <summary>表格的内容，以 XML 保存在资源文件里</summary>
    public class Table
    {
        public Table()
        {
            Rows = new List<List<string>>();
        }

        /// <summary>
        /// Stored separately from Rows; nothing here checks that each row has ColumnCount cells.
        /// </summary>
        public int ColumnCount { get; set; }

        public List<List<string>> Rows { get; set; }
    }

    public class TableObject : TeachObjectBase
    {
        public Table TableModel { get; set; }

        public IntPtr RTextHandle { get; set; }
    }

    public class ShapeObject : TeachObjectBase
    {
        /// <summary>
        /// uint counts as primitive, so InitID is written to the JSON extension.
        /// SubjectToolObject's string InitID and bool NewObj are written too.
        /// </summary>
        public uint InitID { get; set; }
    }

    public class SubjectToolObject : TeachObjectBase
    {
        public string InitID { get; set; }

        public bool NewObj { get; set; }
    }
}
