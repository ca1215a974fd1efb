/*
 * Handles teaching-material goods (TeachMatlModel) and the interactive books (MultimediaBookModel)
 * attached to each of them. Items sit in CommidityQueue's TeachMatlModelList and are stored as
 * base rows plus a commidity_book row written through CommidityBookDao. SetRelationShip makes the
 * first attached interactive book current, or creates one if there is none. To create one,
 * CreatMultimediaBook uses CreatMultimediaBookCore to copy the material's rows under fresh ids
 * with a hidden status and a numbered name from GetNewName, then links the new book to the
 * material and makes it current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Common.FileHelper;
using DorlaTo.Common.Global;
using DorlaTo.Common.SysDicHelper;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;
using DorlaTo.ModelService.CommidityCrypt;
using DorlaTo.ModelService.CommidityQueueImp;
using DorlaTo.ModelService.TeachAction;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using RestSharp;

namespace DorlaTo.ModelService.BaseAction
{
    public class TeachmatlAction : CommidityAction
    {
        /// <summary>
        /// The DAO is fetched from MyApp.Facade on every access; nothing is cached in this class.
        /// </summary>
        private ICommidityBookDao CommidityBookDao
        {
            get
            {
                return MyApp.Facade.DaoLayer().CreateCommidityBookDao();
            }
        }

        public override void DeleteFromQueue(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            CommidityQueue.Instance.TeachMatlModelList.Remove(tmodel);
        }

        public override void DeleteFromDB(BookModel model)
        {
            base.DeleteFromDB(model);
            //删除书架捆绑表
            var bindingModel = FindCommidityEx(model.commidity.id) as commidity_book;
            if (bindingModel != null)
                CommidityBookDao.DeleteCommidityBook(bindingModel);
        }

        public override void DeleteReleativeCommidity(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            //目前的实现 教材下的所有资源 都在资源商品里保存 不需要删除。只需要删除 资源商品(磁盘、数据库)即可。
            MbookAction action = new MbookAction();
            // Looping over a copy keeps the loop valid even if DeleteAll removes items from
            // MultimediaBookModelList.
            foreach (var item in tmodel.MultimediaBookModelList.ToList())
            {
                action.DeleteAll(item);
            }
        }

        public override void DeleteReleativeMemory(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            // Only the in-memory list is emptied; the interactive books themselves are not deleted
            // here.
            tmodel.MultimediaBookModelList.Clear();
        }

        public override void ImportData(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            // The matches are collected with ToList first, because removing from the list while a
            // Where over that same list is still running would throw; re-importing an id therefore
            // leaves exactly one entry.
            var sameMbook = CommidityQueue.Instance.TeachMatlModelList.Where(item => item.commidity.id == tmodel.commidity.id).ToList();
            foreach (var item in sameMbook)
            {
                CommidityQueue.Instance.TeachMatlModelList.Remove(item);
            }
            CommidityQueue.Instance.TeachMatlModelList.Add(tmodel);
            // 把教材下的所有资源组性能 关联 
            CommidityQueue.Instance.BuildMultimediaBookModelList(tmodel);
        }

        public override bool ShouldShow()
        {
            return true;
        }

        public override object FindCommidityEx(string id)
        {
            commidity_book fmbook;
            CommidityBookDao.TryGetCommidityBook
                (r => r.id == id, out fmbook);
            return fmbook;
        }

        public override bool CanOpenCommity(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            return !tmodel.ReDownLoading;
        }

        public override void AddDB(BookModel model)
        {
            base.AddDB(model);
            var tmodel = model as TeachMatlModel;
            var dao = CommidityBookDao;
            // Deleting first means the add replaces any commidity_book row already stored for this
            // material.
            dao.DeleteCommidityBook(tmodel.commidity_book);
            dao.AddCommidityBook(tmodel.commidity_book);
        }


        public override void UpdateDB(BookModel model)
        {
            base.UpdateDB(model);
            TeachMatlModel mbook = model as TeachMatlModel;
            CommidityBookDao.UpdateCommidityBook(mbook.commidity_book);
        }

        /// <summary>
        /// 教材下，创建 互动图书关联
        /// 原则：如果有互动图书，就设置第0个为当前互动图书
        /// 如果里面没有互动图书，就重新创建
        /// </summary>
        /// <param name="model"></param>
        public override void SetRelationShip(BookModel model)
        {
            TeachMatlModel tmodel = model as TeachMatlModel;
            // Example: with books [A, B] already attached, A becomes current; with none, a new
            // book is created and saved.
            if (tmodel.MultimediaBookModelList.Count > 0)
            {
                tmodel.currentMultimediaBookModel = tmodel.MultimediaBookModelList[0];
            }
            else
            {
                MultimediaBookModel mbook = null;
                // CreatMultimediaBook already adds the new book to the list and makes it current,
                // so only the database write is left, done by the action that ActionFactory picks
                // for its com_type.
                mbook = CreatMultimediaBook(model);
                var cAction = ActionFactory.CreateCommidityAction(mbook.commidity.com_type);
                cAction.AddDB(mbook);
            }
        }

        /// <summary>
        /// 基于一本普通图书，创建它对应的互动图书
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override MultimediaBookModel CreatMultimediaBook(BookModel model)
        {
            TeachMatlModel mbookOld = model as TeachMatlModel;
            commidity mbook;
            commidity_book mbookEx;
            // The core builds the two rows; the model wrapper then adds a Father link back to the
            // material.
            CreatMultimediaBookCore(mbookOld, out mbook, out mbookEx);

            MultimediaBookModel mbookNew;
            mbookNew = new MultimediaBookModel()
            {
                commidity = mbook,
                commidity_book = mbookEx,
                Father = mbookOld
            };

            //添加到备课的互动资源列表
            mbookOld.MultimediaBookModelList.Add(mbookNew);

            //手动创建的互动图书,使用教材的封面图片
            FileHelper.CopyFile(mbookOld.ConverFullFileName, mbookNew.ConverFullFileName);

            //将新创建的图书做为当前操作的对象
            mbookOld.currentMultimediaBookModel = mbookNew;

            return mbookNew;
        }

        /// <summary>
        /// 创建备课的关联互动图书
        /// </summary>
        /// <param name="mbookold"></param>
        /// <param name="mbook"></param>
        /// <param name="mbookEx"></param>
        public void CreatMultimediaBookCore(TeachMatlModel mbookold, out commidity mbook, out commidity_book mbookEx)
        {
            commidity mbookOld = mbookold.commidity;
            commidity_book mbookExOld = mbookold.commidity_book;

            mbook = new commidity();
            // Copy brings over every field from the material's rows, and the lines below then
            // overwrite the ones that must differ.
            mbook.Copy(mbookOld);
            mbookEx = new commidity_book();           //假定互动图书的扩展字段和普通图书的一样
            mbookEx.Copy(mbookExOld);

            // Both rows get one new platform_id and an id built from user_platform_id and that
            // platform_id, while relation_com_id keeps the material's id as the link back.
            mbookEx.platform_id = mbook.platform_id = Model.Database.commidity.GenerateEncKey(null);
            mbookEx.id = mbook.id = Model.Database.commidity.MakeId(mbook.user_platform_id, mbook.platform_id);
            mbook.relation_com_id = mbookOld.id;
            // 商品类型 互动图书
            mbook.com_type = 2;

            //设置成隐藏
            mbook.shelf_type = 0;
            // Hidden from the shelf: shelf_type 0 plus the ImportShelf save status.
            mbook.SetDataSave2ShelfStatus((long)Data2ShelfStatus.ImportShelf);
            mbook.com_type_name = SysDicHelper.GetMbookDicName();
            mbook.content_type_name = SysDicHelper.GetMbookDicName();
            mbook.book_in_time = DateTime.Now.ToString("s");   // 入库时间
            mbook.modified_time = DateTime.Now.ToString("s"); // 修改时间
            mbook.importer = GlobalVariant.Instance.User.account;   // 数据入库人
            mbook.modifier = GlobalVariant.Instance.User.account;   // 数据修改人



            // The name is worked out before the new book joins MultimediaBookModelList, so
            // GetNewName numbers only the existing books.
            mbook.com_name = GetNewName(mbookold);
        }

        private string GetNewName(TeachMatlModel mbookold)
        {
            int numOld = 0;
            int maxNum = 0;
            foreach (var item in mbookold.MultimediaBookModelList)
            {
                // Example: material "Math" with books "Math1" and "Math3" leaves suffixes 1 and 3,
                // so maxNum is 3 and the result is "Math4". A suffix that is not a number, such as
                // " copy", is ignored, and an empty list gives "Math1". Replace strips the
                // material name wherever it occurs in the book name, not only at the start.
                var variable = item.commidity.com_name.Replace(mbookold.commidity.com_name, "");
                numOld = 0;
                if (int.TryParse(variable, out numOld))
                {
                    if (numOld > maxNum)
                    {
                        maxNum = numOld;
                    }
                }
            }
            var str = mbookold.commidity.com_name + (maxNum + 1).ToString();
            return str;
        }

        public override void SetCurrentCommidity(CurrentCommidity currentCommidity, BookModel model)
        {
            TeachMatlModel mbook = model as TeachMatlModel;
            currentCommidity.MultimediaBookModel = mbook.currentMultimediaBookModel;
            currentCommidity.TeachMatlModel = mbook;
            //清空 课件
            currentCommidity.TeachAssModel = null;
        }

        public override BookModel CreateInstance(string com_name)
        {
            throw new NotImplementedException();
        }

        public override void ImportFromPath(BookPack.Do.PubRVariant rVariant)
        {
            GetSvrCommidity(rVariant.BookModel);
            CommidityDecrypt cd = new CommidityDecrypt();
            // Teaching materials decrypt their book pages rather than a single entity file.
            cd.DecryptBookPages(rVariant.BookModel, true, null, null);
            AddDB(rVariant.BookModel);
            ImportData(rVariant.BookModel);
        }
    }
}
