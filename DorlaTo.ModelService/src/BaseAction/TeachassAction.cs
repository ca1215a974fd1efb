/*
 * Handles the teaching-assistant commodity type. It keeps these models in the shared
 * CommidityQueue list, writes their commidity and commidity_book records, and derives a companion
 * multimedia book from them. ImportFromPath runs the import chain: fetch server data, decrypt the
 * pages, write to the database through AddDB, then add the model to the in-memory queue. A
 * teaching-assistant model with no multimedia book gets one on demand: SetCurrentCommidity calls
 * SetRelationShip, which builds the book with CreatMultimediaBook and saves it through the action
 * for its own type. Deletion is split into separate steps for the queue, the database, related
 * commodities and in-memory links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Common;
using DorlaTo.Common.Global;
using DorlaTo.Model.Database;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common.SysDicHelper;
using DorlaTo.DataAccess;
using DorlaTo.BookPack.Do;
using CommidityQueue = DorlaTo.ModelService.CommidityQueueImp.CommidityQueue;
using CommidityModel = DorlaTo.Model.CommidityModel;
using DorlaTo.ModelService.CommidityQueueImp;

namespace DorlaTo.ModelService.BaseAction
{
    public partial class TeachassAction : CommidityAction
    {
        public override void DeleteFromQueue(CommidityModel.BookModel model)
        {
            CommidityQueue.Instance.TeachAssModelList.Remove(model as CommidityModel.TeachAssModel);
        }

        public override void DeleteFromDB(CommidityModel.BookModel model)
        {
            base.DeleteFromDB(model);

            // The base deletion runs first. The book-extension row is then looked up by the same
            // id and removed only if one is found, so a missing row is skipped without error.
            var comBook = FindCommidityEx(model.commidity.id) as commidity_book;
            if (comBook == null) return;
            DataAccess.DaoFactory.CreateCommidityBookDao().DeleteCommidityBook(comBook);
        }

        /// <summary>
        /// 删除所有关联的商品
        /// </summary>
        /// <param name="model"></param>
        public override void DeleteReleativeCommidity(BookModel model)
        {
            var oldObject1 = model as CommidityModel.TeachAssModel;
            MbookAction action = new MbookAction();
            // The list is copied with ToList before the loop, so the loop walks a snapshot even if
            // DeleteAll alters MultimediaBookModelList.
            List<CommidityModel.MultimediaBookModel> tempMlist = oldObject1.MultimediaBookModelList.ToList();
            foreach (CommidityModel.MultimediaBookModel item in tempMlist)
            {
                action.DeleteAll(item);
            }
        }

       public override void DeleteReleativeMemory(BookModel model)
        {
            var teachAssModel = model as CommidityModel.TeachAssModel;
            // This clears only the in-memory links; database rows are handled by the other delete
            // methods.
            teachAssModel.MultimediaBookModelList.Clear();
        }

       public override void ImportData(CommidityModel.BookModel model)
        {
            CommidityQueue.Instance.TeachAssModelList.Add(model as CommidityModel.TeachAssModel);
        }

        public override bool ShouldShow()
        {
            return true;
        }

        public override object FindCommidityEx(string id)
        {
            commidity_book comBook;
            // The result is whatever TryGetCommidityBook places in the out variable; DeleteFromDB
            // treats null as no record.
            DataAccess.DaoFactory.CreateCommidityBookDao()
                .TryGetCommidityBook(r => r.id == id, out comBook);
            return comBook;
        }

        public override bool CanOpenCommity(BookModel model)
        {
            return true;
        }

        public override void AddDB(CommidityModel.BookModel model)
        {
            base.AddDB(model);
            var teachassModel = model as CommidityModel.TeachAssModel;

            var dao = DataAccess.DaoFactory.CreateCommidityBookDao();
            // The record is deleted before it is added, so the add writes over any earlier copy of
            // the same record rather than adding a second one beside it.
            dao.DeleteCommidityBook(teachassModel.commidity_book);
            dao.AddCommidityBook(teachassModel.commidity_book);
        }

        public override void UpdateDB(CommidityModel.BookModel model)
        {
            base.UpdateDB(model);
            var tModel = model as CommidityModel.TeachAssModel;
            DataAccess.DaoFactory.CreateCommidityBookDao().UpdateCommidityBook(tModel.commidity_book);
        }

        public override void SetRelationShip(CommidityModel.BookModel model)
        {
            CommidityModel.TeachAssModel teachModel = model as CommidityModel.TeachAssModel;
            // This runs only when no multimedia book is linked yet, so repeated calls create at
            // most one.
            if (teachModel.MultimediaBookModelList.Count == 0)
            {
                CommidityModel.MultimediaBookModel show = null;
                show = CreatMultimediaBook(model);

                // The new book is saved through the action for its own com_type (multimedia book),
                // not through this class, so its records are written by that type's AddDB.
                var comAction = ActionFactory.CreateCommidityAction(show.commidity.com_type);
                comAction.AddDB(show);
            }
        }
        
        public override CommidityModel.MultimediaBookModel CreatMultimediaBook(CommidityModel.BookModel model)
        {
            var teachAssModel = model as CommidityModel.TeachAssModel;

            CreatMultimediaBookCore(teachAssModel, out commidity multimedia, out commidity_book commidity_book_Multimedia);

            CommidityModel.MultimediaBookModel multimediaBookModel = new CommidityModel.MultimediaBookModel()
            {
                commidity = multimedia,
                commidity_book = commidity_book_Multimedia,
                Father = null
            };
            // The new model is only linked in memory here; SetRelationShip is what saves it to the
            // database.
            teachAssModel.MultimediaBookModelList.Add(multimediaBookModel);

            // The teaching assistant's cover file is copied to the new multimedia book's cover
            // path.
            FileHelper.CopyFile(teachAssModel.ConverFullFileName, multimediaBookModel.ConverFullFileName);
            return multimediaBookModel;
        }

        public void CreatMultimediaBookCore(CommidityModel.TeachAssModel mbookold, out commidity mbook, out commidity_book mbookEx)
        {
            // Both new records start as copies of the source's commidity and commidity_book, then
            // get new identity, type, shelf and audit fields.
            var bookb = mbookold.commidity;
            var book_exb = mbookold.commidity_book;
            mbook = new commidity();
            mbook.Copy(bookb);
            mbookEx = new commidity_book();
            mbookEx.Copy(book_exb);
            // One generated key becomes platform_id for both records, and the id built from
            // user_platform_id and that key is shared as well, so the commidity and its
            // commidity_book stay paired by id.
            mbook.platform_id = mbookEx.platform_id = commidity.GenerateEncKey(null);
            mbook.id = mbookEx.id = commidity.MakeId(mbook.user_platform_id, mbook.platform_id);
            // relation_com_id holds the source teaching assistant's id, linking the multimedia
            // book back to it.
            mbook.relation_com_id = bookb.id;
            mbook.com_type = (int)ResType.multimediaBook;
            mbook.shelf_type = 0;
            mbook.SetDataSave2ShelfStatus((int)Data2ShelfStatus.ImportShelf);
            mbook.com_type_name = SysDicHelper.GetMbookDicName();
            mbook.content_type_name = SysDicHelper.GetMbookDicName();
            // Times use the "s" sortable pattern (yyyy-MM-ddTHH:mm:ss) in local time.
            mbook.book_in_time = DateTime.Now.ToString("s");
            mbook.modified_time = DateTime.Now.ToString("s");
            mbook.importer = GlobalVariant.Instance.User.account;
            mbook.modifier = GlobalVariant.Instance.User.account;
        }

        public override void SetCurrentCommidity(CurrentCommidity currentCommidity, CommidityModel.BookModel model)
        {
            var teachAssModel = model as CommidityModel.TeachAssModel;
            if (teachAssModel.MultimediaBookModelList.Count == 0)
            {
                SetRelationShip(model);
            }
            // After the SetRelationShip call, a list that was empty holds the newly created book,
            // so the first entry is taken as the current multimedia book.
            currentCommidity.MultimediaBookModel = teachAssModel.MultimediaBookModelList[0];
            currentCommidity.TeachAssModel = teachAssModel;
            // The current commodity becomes this teaching assistant and its multimedia book, with
            // no teaching-material model.
            currentCommidity.TeachMatlModel = null;
        }

        public override CommidityModel.BookModel CreateInstance(string com_name)
        {
            throw new NotImplementedException();
        }

        public override void ImportFromPath(PubRVariant rVariant)
        {
            // Order matters here: server data is fetched, then the pages are decrypted, and only
            // then is the model written to the database and queued.
            GetSvrCommidity(rVariant.BookModel);
            CommidityCrypt.CommidityDecrypt commidityDecrypt = new CommidityCrypt.CommidityDecrypt();
            commidityDecrypt.DecryptBookPages(rVariant.BookModel, true, null, null);
            AddDB(rVariant.BookModel);
            ImportData(rVariant.BookModel);
        }
    }
}
