/*
 * Manages multimedia book items as a kind of commodity: it writes the book-specific row next to
 * the base commodity record, links each book to a parent TeachMatlModel held in CommidityQueue,
 * and unlinks it from teaching-material and teaching-assistant models in memory. ImportFromPath
 * runs the import chain: fetch server data, write the rows, import the resource pack, then link
 * the parent. Several overrides cast the model to MultimediaBookModel and use the result directly,
 * so they expect that subtype.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.BookPack.Do;
using DorlaTo.ICore;
using DorlaTo.ICore.Dao;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.CommidityModel;
using DorlaTo.ModelService.CommidityQueueImp;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.BaseAction
{
    /// <summary>
    ///  图书专用 简称  MB
    /// </summary>
    public class MbookAction : CommidityAction
    {
        private ILog _logger = LogManager.GetLogger("MbookAction");
        #region Properties
        /// <summary>
        /// Each access calls the facade's CreateCommidityBookDao again. AddDB keeps one result in a
        /// local so its delete and add go through the same DAO.
        /// </summary>
        private DorlaTo.ICore.Dao.ICommidityBookDao CommidityBookDao
        {
            get
            {
                return DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateCommidityBookDao();
            }
        }
        #endregion Properties
        public override void DeleteFromQueue(DorlaTo.Model.CommidityModel.BookModel model)
        {
        }

        public override void DeleteFromDB(DorlaTo.Model.CommidityModel.BookModel model)
        {
            // Base handling runs first. The book row is then looked up by the same commodity id.
            base.DeleteFromDB(model);

            var cb = FindCommidityEx(model.commidity.id) as DorlaTo.Model.Database.commidity_book;
            // The book row is deleted only when the lookup yields a commidity_book.
            if (cb != null) CommidityBookDao.DeleteCommidityBook(cb);

            // Resources and bookmarks are cleaned by commodity id after the database rows.
            new ResAction.ResourceAction().CleanResource(model.commidity.id);
            new ResAction.BookmarkAction().CleanBookmark(model.commidity.id);
        }

        /// <summary>
        /// Book relations exist only in the in-memory queue, so removing the in-memory links is all
        /// that is needed.
        /// </summary>
        public override void DeleteReleativeCommidity(DorlaTo.Model.CommidityModel.BookModel model)
        {
            DeleteReleativeMemory(model);
        }

        public override void DeleteReleativeMemory(DorlaTo.Model.CommidityModel.BookModel model)
        {
            // Every teaching-material model in the queue is scanned, and each list that contains
            // the book loses one occurrence of it.
            CommidityQueue.Instance.TeachMatlModelList.ForEach(delegate(TeachMatlModel item)
            {
                if (item.MultimediaBookModelList.Contains(model))
                {
                    item.MultimediaBookModelList.Remove(model as MultimediaBookModel);
                }
            });

            // The same removal runs over the teaching-assistant models, because a book can be
            // listed under either kind of parent.
            CommidityQueue.Instance.TeachAssModelList.ForEach(delegate(TeachAssModel item)
            {
                if (item.MultimediaBookModelList.Contains(model))
                {
                    item.MultimediaBookModelList.Remove(model as MultimediaBookModel);
                }
            });
        }

        /// <summary>
        /// The parent is linked only when the relation id resolves to a TeachMatlModel; otherwise
        /// Father stays unset.
        /// </summary>
        public override void ImportData(DorlaTo.Model.CommidityModel.BookModel model)
        {
            MultimediaBookModel obj = model as MultimediaBookModel;
            // relation_com_id holds the parent's id. If it resolves to a TeachAssModel, or to
            // nothing, the book is left unattached.
            BookModel fObj = CommidityQueue.Instance.FindCommityByid(model.commidity.relation_com_id);
            if (fObj != null && fObj is DorlaTo.Model.CommidityModel.TeachMatlModel)
            {
                obj.Father = fObj as DorlaTo.Model.CommidityModel.TeachMatlModel;
                // The book is also added to the parent's list, and DeleteReleativeMemory relies on
                // this list to find it later.
                obj.Father.MultimediaBookModelList.Add(obj);
            }
        }

        public override bool ShouldShow()
        {
            return true;
        }

        public override object FindCommidityEx(string id)
        {
            DorlaTo.Model.Database.commidity_book cb;
            // The filter matches on the row id. The method returns whatever the out parameter
            // holds after the call.
            CommidityBookDao.TryGetCommidityBook(r => r.id == id, out cb);
            return cb;
        }

        public override bool CanOpenCommity(DorlaTo.Model.CommidityModel.BookModel model)
        {
            MultimediaBookModel obj = model as MultimediaBookModel;
            // A book that is not re-downloading but whose father is re-downloading gives false. A
            // book with no father depends only on its own flag.
            return !obj.ReDownLoading && (obj.Father == null || !obj.Father.ReDownLoading);
        }

        public override void AddDB(DorlaTo.Model.CommidityModel.BookModel model)
        {
            base.AddDB(model);
            MultimediaBookModel obj = model as MultimediaBookModel;
            var cbd = CommidityBookDao;
            // Any existing book row is deleted before the add, so importing the same book again
            // replaces the row rather than doubling it.
            cbd.DeleteCommidityBook(obj.commidity_book);
            cbd.AddCommidityBook(obj.commidity_book);
        }

        public override void UpdateDB(DorlaTo.Model.CommidityModel.BookModel model)
        {
            base.UpdateDB(model);
            MultimediaBookModel obj = model as MultimediaBookModel;
            CommidityBookDao.UpdateCommidityBook(obj.commidity_book);
        }

        public override void SetCurrentCommidity(CurrentCommidity currentCommidity, DorlaTo.Model.CommidityModel.BookModel model)
        {
            MultimediaBookModel obj = model as MultimediaBookModel;
            currentCommidity.MultimediaBookModel = obj;
            // Opening a book makes its material parent current and clears the assistant, so no
            // earlier assistant stays selected.
            currentCommidity.TeachMatlModel = obj.Father;
            currentCommidity.TeachAssModel = null;
        }

        public override DorlaTo.Model.CommidityModel.BookModel CreateInstance(string com_name)
        {
            throw new NotImplementedException();
        }

        public override void ImportFromPath(PubRVariant rVariant)
        {
            // Server data is fetched first. The parent link comes last, after the rows and
            // resources are in place.
            GetSvrCommidity(rVariant.BookModel);

            AddDB(rVariant.BookModel);
            ReadRes(rVariant);
            ImportData(rVariant.BookModel);
        }
        void ReadRes(PubRVariant rVariant)
        {
            //导入资源
            ResAction.ResourceAction resourceAction = new ResAction.ResourceAction();
            // Imports the resource pack for this book from the user's temporary packing folder.
            var rs = resourceAction.ImportResourcePackFile(rVariant.BookModel, rVariant.TempUserPackingDir);
        }
    }
}
