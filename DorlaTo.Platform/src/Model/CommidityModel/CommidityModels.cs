/*
 * Wraps commidity rows in bookshelf models. BookModel derives file locations under the user
 * directory from platform_id and exposes the delete bits of data_status as BookState. The
 * subclasses fix com_type to a constant and read the untyped CommidityEx as their own extension
 * record. CurrentCommidity holds one open model per kind. Every member except SignString and
 * UserDir reads commidity, so it must be set first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorlaTo.Common.Global;
using DorlaTo.Model.Database;

namespace DorlaTo.Model.CommidityModel
{
    /// <summary>删除状态，保存在 commidity.data_status 的删除位。</summary>
    public enum BookState
    {
        Normal = 0,
        Delete = 1
    }

    /// <summary>商品类型，与 ActionFactory 的 com_type 一致。</summary>
    public enum EnumCommidityType
    {
        teachBook = 1,
        multimediaBook = 2,
        res = 3,
        teachAss = 24
    }

    /// <summary>保存到书架的状态（data_status 的 0x300 位）。</summary>
    public enum Data2ShelfStatus
    {
        Save2Shelf = 0,
        /// <summary>
        /// 256 is 0x100, inside the 0x300 field; IsDataSaved2Shelf treats any nonzero value in that
        /// field as not saved.
        /// </summary>
        ImportShelf = 256
    }

    public enum ResType
    {
        multimediaBook = 2
    }

    /// <summary>
    /// 书架上的一个商品。文件都在用户目录下：
    /// resource\ucl_&lt;platform_id&gt;\ 下有 pages、entity、thumbs、resource、cover.png，
    /// 包文件为 ucl\&lt;platform_id&gt;.epub。
    /// </summary>
    public class BookModel
    {
        public commidity commidity { get; set; }

        /// <summary>商品扩展记录（commidity_book、commidity_res_treasure 或 teach_project）。</summary>
        public object CommidityEx { get; set; }

        /// <summary>模型自身的类型（由模型的类决定，不一定等于 commidity.com_type）。</summary>
        public virtual long com_type
        {
            // The base class returns the row's stored type. Subclasses return a constant, so a
            // model can report a type different from its row's.
            get { return commidity.com_type; }
        }

        public BookState BookState
        {
            // Reads only the low two bits of data_status; the values 2 and 3 cast to BookState
            // values that have no name.
            get { return (BookState)commidity.GetDataDeleteStatus(); }
            // Replaces only those two bits and leaves the other fields of data_status unchanged.
            set { commidity.SetDataDeleteStatus((long)value); }
        }

        public bool ReDownLoading { get; set; }

        public string SignString
        {
            get { return "ucl"; }
        }

        public string UserDir
        {
            get { return GlobalVariant.Instance.UserDir; }
        }

        public string title
        {
            get { return commidity.com_name; }
        }

        public string ConverFullFileName
        {
            get { return GetResurceCommidityIDDir() + "\\cover.png"; }
        }

        public string ThumbsDir
        {
            get { return GetResurceCommidityIDDir() + "\\thumbs"; }
        }

        public string GetResurceCommidityIDDir()
        {
            return UserDir + "resource\\" + SignString + "_" + commidity.platform_id;
        }

        public virtual string GetUserResourceDir()
        {
            return GetResurceCommidityIDDir() + "\\resource";
        }

        public string GetBookPageDir()
        {
            return GetResurceCommidityIDDir() + "\\pages";
        }

        /// <summary>实体文件：entity 目录下名为 commidity.filename 的文件，没有时取该目录的第一个文件。</summary>
        public string GetEntityFileName()
        {
            string dir = GetResurceCommidityIDDir() + "\\entity";
            // Uses the named file when it exists. Otherwise it takes the first file
            // Directory.GetFiles returns, whose order is not guaranteed, or null when the
            // directory is missing or empty.
            if (!string.IsNullOrEmpty(commidity.filename) && File.Exists(Path.Combine(dir, commidity.filename)))
                return Path.Combine(dir, commidity.filename);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault() : null;
        }

        public string GetCommidityDestFileName()
        {
            return Path.Combine(UserDir, SignString, commidity.platform_id + ".epub");
        }
    }

    /// <summary>教材</summary>
    public class TeachMatlModel : BookModel
    {
        public TeachMatlModel()
        {
            // The list starts empty, so callers can add to it without a null check, though the
            // setter can still replace it.
            MultimediaBookModelList = new List<MultimediaBookModel>();
        }

        public override long com_type { get { return (long)EnumCommidityType.teachBook; } }

        public commidity_book commidity_book
        {
            // The as cast returns null when CommidityEx holds a different record, such as a
            // commidity_res_treasure.
            get { return CommidityEx as commidity_book; }
            set { CommidityEx = value; }
        }

        public List<MultimediaBookModel> MultimediaBookModelList { get; set; }

        public MultimediaBookModel currentMultimediaBookModel { get; set; }
    }

    /// <summary>教辅</summary>
    public class TeachAssModel : BookModel
    {
        public TeachAssModel()
        {
            MultimediaBookModelList = new List<MultimediaBookModel>();
        }

        public override long com_type { get { return (long)EnumCommidityType.teachAss; } }

        public commidity_book commidity_book
        {
            get { return CommidityEx as commidity_book; }
            set { CommidityEx = value; }
        }

        public List<MultimediaBookModel> MultimediaBookModelList { get; set; }
    }

    /// <summary>互动图书</summary>
    public class MultimediaBookModel : BookModel
    {
        public override long com_type { get { return (long)EnumCommidityType.multimediaBook; } }

        public commidity_book commidity_book
        {
            get { return CommidityEx as commidity_book; }
            set { CommidityEx = value; }
        }

        public TeachMatlModel Father { get; set; }
    }

    /// <summary>外部资源</summary>
    public class ExcResourceModel : BookModel
    {
        public override long com_type { get { return (long)EnumCommidityType.res; } }

        public commidity_res_treasure commidity_res_treasure
        {
            get { return CommidityEx as commidity_res_treasure; }
            set { CommidityEx = value; }
        }
    }

    /// <summary>当前打开的商品</summary>
    public class CurrentCommidity
    {
        public TeachMatlModel TeachMatlModel { get; set; }
        public TeachAssModel TeachAssModel { get; set; }
        public MultimediaBookModel MultimediaBookModel { get; set; }
        public ExcResourceModel ExcResourceModel { get; set; }
    }
}
