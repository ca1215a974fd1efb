/*
 * Loads the current user's downloaded items (teaching materials, teaching aids and external
 * resources) from CommidityCrud into typed in-memory lists, and exposes merged and recently-read
 * views of them. Init must run before any list property is read, since the backing lists stay null
 * until then. Init joins commidity rows to their book or resource rows by id, keeps one type for
 * the current user, sorts newest download first and attaches multimedia books to their parent
 * through relation_com_id. The plain list properties hand out the cached lists themselves, while
 * the merged and recent properties build new lists on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.LocalCache;
using DorlaTo.Platform.Core.App;
using DorlaTo.Common.Global;
using DorlaTo.ModelService.Service;
using DorlaTo.Model.TeachModel;

namespace DorlaTo.ModelService.CommidityQueueImp
{
    public class CommidityQueue : IDisposable
    {
        /// <summary>
        /// Created on the first read and kept in the MyApp static object store, so later reads
        /// return that same object until the store entry is replaced.
        /// </summary>
        public static CommidityQueue Instance
        {
            get
            {
                if ((MyApp.Instance.GetStaticObject<CommidityQueue>() == null))
                {
                    MyApp.Instance.SetStaticObject<CommidityQueue>(new CommidityQueue());
                }

                return MyApp.Instance.GetStaticObject<CommidityQueue>();
            }
        }

        private List<TeachAssModel> _teachAssModelList;

        private List<TeachMatlModel> _teachMatlModelList;

        private List<ExcResourceModel> _excResourceModelList;

        
        /// <summary>
        /// Init fills this with an empty list only; nothing in this class adds projects to it.
        /// </summary>
        private List<ProjectModel> _projectModelList;
        
        /// <summary>
        /// Takes rows the caller already fetched so Init can reuse one database read for every
        /// material. Each child gets Father set to the given item, and the result replaces
        /// item.MultimediaBookModelList. For example, a material whose commidity id is A receives
        /// every multimediaBook row whose relation_com_id is A.
        /// </summary>
        private void BuildMultimediaBookModelList(
            IEnumerable<commidity> commiditys,
            IEnumerable<commidity_book> commidity_books,
            TeachMatlModel item)
        {
            // The join is an inner join, so a commidity with no book row of the same id is
            // dropped.
            IEnumerable<MultimediaBookModel> models = commiditys
                .Join(commidity_books, commi => commi.id, book => book.id, (commi, book) => new { commi, book })
                .Where(b => b.commi.com_type == (long)EnumCommidityType.multimediaBook
                    && b.commi.relation_com_id == item.commidity.id)
                .OrderByDescending(b => b.commi.download_time)
                .Select(b => { MultimediaBookModel model = new MultimediaBookModel(); model.commidity = b.commi; model.commidity_book = b.book; model.Father = item; return model; });

            item.MultimediaBookModelList = models.ToList();
        }

        /// <summary>
        /// Fetches rows for the item's own user_platform_id rather than the global user, then
        /// rebuilds that one item's children; this suits refreshing a single material after Init.
        /// </summary>
        public void BuildMultimediaBookModelList(TeachMatlModel item)
        {
            
            IEnumerable<commidity> commiditys = CommidityCrud.Instance.FindAllCommiditys(item.commidity.user_platform_id);

            IEnumerable<commidity_book> commidity_books = CommidityCrud.Instance.FindAllCommidityBooks();
            
            BuildMultimediaBookModelList(commiditys, commidity_books, item);
        }

        public void Init()
        {
            // Every top-level list below is filtered to this user id.
            string userid = GlobalVariant.Instance.User.id;

            IEnumerable<commidity> commiditys = CommidityCrud.Instance.FindAllCommiditys(userid);
            IEnumerable<commidity_book> commidity_books = CommidityCrud.Instance.FindAllCommidityBooks();
            IEnumerable<commidity_res_treasure> commidity_res_treasures = CommidityCrud.Instance.FindAllExcResources();

            #region 初始化 教材

            IEnumerable<TeachMatlModel> matlmodels = commiditys
                .Join(commidity_books, commi => commi.id, book => book.id, (commi, book) => new { commi, book })
                .Where(b => b.commi.com_type == (long)EnumCommidityType.teachBook
                    && b.commi.user_platform_id == userid)
                .OrderByDescending(b => b.commi.download_time)
                .Select(
                b =>
                    {
                        TeachMatlModel model = new TeachMatlModel();
                        model.commidity = b.commi;
                        model.commidity_book = b.book;
                        return model;
                    }
                );

            // Materialising here builds each model once; enumerating the lazy query again would
            // create fresh objects and lose the children attached below.
            _teachMatlModelList = matlmodels.ToList();

            _teachMatlModelList.ForEach(
                item =>
                {
                    // Reuses the rows fetched at the top of Init instead of reading the database
                    // again for each material.
                    BuildMultimediaBookModelList(commiditys, commidity_books, item);
                }
            );

            #endregion

            #region 初始化 教辅
            IEnumerable<TeachAssModel> assmodels = commiditys
                .Join(commidity_books, commi => commi.id, book => book.id, (commi, book) => new { commi, book })
                .Where(b => b.commi.com_type == (long)EnumCommidityType.teachAss
                    && b.commi.user_platform_id == userid)
                .OrderByDescending(b => b.commi.download_time)
                .Select(
                b =>
                {
                    TeachAssModel model = new TeachAssModel();
                    model.commidity = b.commi;
                    model.commidity_book = b.book;
                    return model;
                }
                );

            _teachAssModelList = assmodels.ToList();

            _teachAssModelList.ForEach(
                     item =>
                     {
                         // Same matching as for materials, but Father is left null on these
                         // children, so code walking up from a multimedia book finds a parent only
                         // for teaching materials.
                         IEnumerable<MultimediaBookModel> models = commiditys
                            .Join(commidity_books, commi => commi.id, book => book.id, (commi, book) => new { commi, book })
                            .Where(b => b.commi.com_type == (long)EnumCommidityType.multimediaBook
                                && b.commi.relation_com_id == item.commidity.id)
                            .OrderByDescending(b => b.commi.download_time)
                            .Select(b => { MultimediaBookModel model = new MultimediaBookModel(); model.commidity = b.commi; model.commidity_book = b.book; model.Father = null; return model; });

                         item.MultimediaBookModelList = models.ToList();
                     }
                    );
            #endregion

            #region 初始化 外部资源
            // Resources join to commidity_res_treasure rows instead of book rows, and carry no
            // multimedia children.
            IEnumerable<ExcResourceModel> resmodels = commiditys
                .Join(commidity_res_treasures, commi => commi.id, res => res.id, (commi, res) => new { commi, res })
                .Where(b => b.commi.com_type == (long)EnumCommidityType.res
                    && b.commi.user_platform_id == userid)
                .OrderByDescending(b => b.commi.download_time)
                .Select(
                b =>
                {
                    ExcResourceModel model = new ExcResourceModel();
                    model.commidity = b.commi;
                    model.commidity_res_treasure = b.res;
                    return model;
                }
                );

            _excResourceModelList = resmodels.ToList();
            #endregion

            #region 初始化 项目
            // Set to a new empty list each time Init runs, so the project view starts empty.
            _projectModelList = new List<ProjectModel>();
            #endregion
        }

        /// <summary>
        /// Order of the merged list: materials, materials' multimedia books, aids, resources, aids'
        /// multimedia books, projects. A new list is built on each read.
        /// </summary>
        public List<BookModel> BookModelList
        {
            get
            {
                List<BookModel> models = new List<BookModel>();
                models.AddRange(TeachMatlModelList);
                models.AddRange(MultimediaBookModelList);
                models.AddRange(TeachAssModelList);
                models.AddRange(ExcResourceModelList);
                TeachAssModelList.ForEach(
                    item =>
                    {
                        if (item.MultimediaBookModelList.Count > 0)
                        {
                            models.AddRange(item.MultimediaBookModelList);
                        }
                    }
                    );

                models.AddRange(ProjectModelList);

                return models;
            }
        }

        /// <summary>
        /// Gathers only the children of teaching materials; children of teaching aids are added
        /// separately in BookModelList.
        /// </summary>
        public List<MultimediaBookModel> MultimediaBookModelList
        {
            get
            {
                List<MultimediaBookModel> models = new List<MultimediaBookModel>();

                TeachMatlModelList.ForEach(
                    item =>
                    {
                        models.AddRange(item.MultimediaBookModelList);
                    }
                );

                return models;
            }
        }

        public List<MultimediaBookModel> RecMultimediaBookModelList
        {
            get
            {
                // Unlike the other recent lists, this one is not sorted by read time; it keeps
                // parent order, then newest download first within each parent.
                return MultimediaBookModelList.Where(item => !string.IsNullOrEmpty(item.commidity.last_read_time)).ToList();
            }
        }

        public List<TeachAssModel> RecTeachAssModelList
        {
            get
            {
                // DateTime.Parse uses the current culture and throws FormatException if a
                // non-empty last_read_time cannot be parsed, so one bad value fails the whole
                // property read.
                return TeachAssModelList.Where(item => !string.IsNullOrEmpty(item.commidity.last_read_time))
                    .OrderByDescending(item => DateTime.Parse(item.commidity.last_read_time)).ToList();
            }
        }

        public List<TeachMatlModel> RecTeachMatlModelList
        {
            get
            {
                return TeachMatlModelList.Where(item => !string.IsNullOrEmpty(item.commidity.last_read_time))
                    .OrderByDescending(item => DateTime.Parse(item.commidity.last_read_time)).ToList();
            }
        }
        public List<ExcResourceModel> RecExcResourceModelList
        {
            get
            {
                return ExcResourceModelList.Where(item => !string.IsNullOrEmpty(item.commidity.last_read_time))
                    .OrderByDescending(item => DateTime.Parse(item.commidity.last_read_time)).ToList();
            }
        }

        public List<BookModel> RecBookModelList
        {
            get
            {
                // Filters and sorts the full merged list, so items of every kind are ranked
                // together by last read time.
                return BookModelList.Where(item => !string.IsNullOrEmpty(item.commidity.last_read_time))
                    .OrderByDescending(item => DateTime.Parse(item.commidity.last_read_time)).ToList();
            }
        }

        /// <summary>
        /// Returns the first item with that commidity id in BookModelList order, or null when none
        /// match. The merged list is rebuilt on every call. If the same id appears as both a
        /// material and an aid, the material wins because materials come first.
        /// </summary>
        public BookModel FindCommityByid(string id)
        {
            BookModel model = null;
            var models = BookModelList.Where(item => item.commidity.id == id );
            if(models.Count()>0)
            {
                model = models.First();
            }
            return model;
        }

        /// <summary>
        /// Returns the cached list itself, so changes made by callers change the cache.
        /// </summary>
        public List<TeachAssModel> TeachAssModelList { get { return _teachAssModelList; } }

        public List<TeachMatlModel> TeachMatlModelList { get { return _teachMatlModelList; } }

        public List<ExcResourceModel> ExcResourceModelList { get { return _excResourceModelList; } }

        public List<ProjectModel> ProjectModelList { get { return _projectModelList; } }

        /// <summary>
        /// Empties the cached lists but leaves the instance in the MyApp store, so later reads see
        /// empty lists until Init runs again. If Init has never run, the lists are still null here.
        /// </summary>
        public void Dispose()
        {
            _excResourceModelList.Clear();
            _teachAssModelList.Clear();
            _teachMatlModelList.Clear();
            _projectModelList.Clear();
        }
    }
}
