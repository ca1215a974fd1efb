/*
 * Handles resource goods, each held as an ExcResourceModel. Such an item lives in CommidityQueue's
 * ExcResourceModelList and is stored as the base commidity rows plus a commidity_res_treasure row
 * in Sqlite that shares the commidity id. To open an item, the code decrypts its entity file and
 * picks a VLC audio form, a VLC video form or the shell by file extension. ImportFromPath runs
 * these steps in order: fetch the server data, decrypt the entity, write the rows, then add the
 * model to the queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DorlaTo.Common.FileHelper;
using DorlaTo.DataAccess;
using DorlaTo.ICore.Dao;
using DorlaTo.Model;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.ModelService.CommidityCrypt;
using DorlaTo.ModelService.CommidityQueueImp;
using DorlaTo.Platform.Core.App;
using WeifenLuo.WinFormsUI.AudioVideoCtl;
using RestSharp;

namespace DorlaTo.ModelService.BaseAction
{
    /// <summary>
    /// 资源商品
    /// </summary>
    public class ExcresourceAction : CommidityAction
    {
        /// <summary>
        /// Only the in-memory queue changes here; database rows are removed by DeleteFromDB.
        /// </summary>
        public override void DeleteFromQueue(BookModel model)
        {
            CommidityQueue.Instance.ExcResourceModelList.Remove(model as ExcResourceModel);
        }

        public override void DeleteFromDB(BookModel model)
        {
            // The base rows go first; the extension row is then found by the same commidity id,
            // and a lookup that yields null is skipped.
            base.DeleteFromDB(model);

            var bindingModel = FindCommidityEx(model.commidity.id) as commidity_res_treasure;
            if (bindingModel != null)
                DaoFactory.CreateExcResourceDao(RepositoryType.Sqlite).DeleteExcResource(bindingModel);

            //清除关联资源
            ModelService.ResAction.ResourceAction action = new ModelService.ResAction.ResourceAction();
            // Related resources are cleaned by commidity id after the rows are gone.
            action.CleanResource(model.commidity.id);
        }

        public override void ImportData(BookModel model)
        {
            ExcResourceModel exModel = model as ExcResourceModel;
            // Nothing here checks for duplicates, so importing the same model twice leaves two
            // entries, unlike TeachmatlAction.ImportData, which removes entries with the same id
            // first.
            CommidityQueue.Instance.ExcResourceModelList.Add(exModel);
        }

        //对于 测评、拓展 不要删除
        public override void DeleteReleativeCommidity(BookModel model)
        {
        }

        /// <summary>
        /// Resource goods keep no related in-memory lists, so nothing is cleared.
        /// </summary>
        public override void DeleteReleativeMemory(BookModel model)
        {
        }

        //师授支持的音频 ： MP3、WMA、WAV、M4A、VOC
        //师授支持的视频 ：AVI、MKV、WMV、MP4、F4V、MPG、MPEG、ASF、WEBM、MOV
        private static string[] SheShouOpensAudio = { ".mp3", ".wma", ".wav", ".m4a", ".voc", ".flac" };
        /// <summary>
        /// Lookups compare against the lowercased FileInfo.Extension, so every entry must be
        /// lowercase and start with a dot.
        /// </summary>
        private static string[] SheShouOpensVideo = { ".avi", ".mkv", ".wmv", ".mp4", ".f4v", ".mpg", ".mpeg", ".asf", ".webm", ".mov", ".flv", ".rm", ".rmvb" };

        public override void OpenCommidity(BookModel model)
        {
            var mbook = model as ExcResourceModel;
            CommidityDecrypt cd = new CommidityDecrypt();
            // The decrypted file is written to disk, and every branch below opens it by the
            // returned path.
            var entityFile = cd.DecryptExcresourceEntity(model);
            var fileinfo = new FileInfo(entityFile);
            // Example: "Lesson.MP3" gives ".MP3", which is lowered to ".mp3" and matches the audio
            // list; a file with no extension gives "", matches neither list and falls through to
            // the shell.
            if (SheShouOpensAudio.Contains(fileinfo.Extension.ToLower()))
            {
                FrmVlcAudioPlayer player = new FrmVlcAudioPlayer();
                player.InitialData(entityFile);
                player.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                // ShowDialog blocks until the player window is closed.
                player.ShowDialog();
            }
            else if (SheShouOpensVideo.Contains(fileinfo.Extension.ToLower()))
            {
                FrmVlcVideoPlayer player = new FrmVlcVideoPlayer();
                player.InitialData(entityFile);
                player.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                player.ShowDialog();
            }
            else
            {
                // Any other type opens with the program the system associates with its extension.
                System.Diagnostics.Process.Start(entityFile);
            }
        }

        public override bool ShouldShow()
        {
            return false;
        }

        public override object FindCommidityEx(string id)
        {
            commidity_res_treasure exmbook;
            // Whatever the DAO puts in the out parameter is returned as an object; callers cast it
            // with as and test for null.
            DaoFactory.CreateExcResourceDao(RepositoryType.Sqlite).TryGetExcResource
                (r => r.id == id, out exmbook);
            return exmbook;
        }

        public override bool CanOpenCommity(BookModel model)
        {
            // An item cannot be opened while it is being downloaded again.
            return !model.ReDownLoading;
        }

        public override void AddDB(BookModel model)
        {
            base.AddDB(model);
            var resmodel = model as ExcResourceModel;
            var dao = DaoFactory.CreateExcResourceDao(RepositoryType.Sqlite);
            // Deleting first means the add replaces any row already stored for this resource.
            dao.DeleteExcResource(resmodel.commidity_res_treasure);
            dao.AddExcResourceBook(resmodel.commidity_res_treasure);
        }

        public override void UpdateDB(BookModel model)
        {
            base.UpdateDB(model);

            ExcResourceModel mbook = model as ExcResourceModel;
            // The base call updates the common rows; only the extension row is written here.
            DaoFactory.CreateExcResourceDao(RepositoryType.Sqlite).UpdateExcResource(mbook.commidity_res_treasure);
        }

        public override void SetCurrentCommidity(CurrentCommidity com, BookModel model)
        {
            ExcResourceModel mbook = model as ExcResourceModel;
            com.ExcResourceModel = mbook;
        }

        /// <summary>
        /// 创造 资源商品
        /// </summary>
        /// <returns></returns>
        public override BookModel CreateInstance(string com_name)
        {
            ExcResourceModel mbook = new ExcResourceModel();
            mbook.commidity_res_treasure = new commidity_res_treasure();

            mbook.commidity = CreateCommidity(com_name, mbook);
            // The extension row takes the commidity's id and platform_id, which lets
            // FindCommidityEx(commidity.id) find it later.
            mbook.commidity_res_treasure.id = mbook.commidity.id;
            mbook.commidity_res_treasure.platform_id = mbook.commidity.platform_id;
            mbook.commidity.SetDataSave2ShelfStatus((long)Data2ShelfStatus.ImportShelf);

            return mbook;
        }

        public override void ExportData(Model.CommidityModel.BookModel model, string fileName, object readProgress)
        {
            throw new NotImplementedException("没有实现该方法！");
        }

        public override void ImportFromPath(BookPack.Do.PubRVariant rVariant)
        {
            // GetSvrCommidity runs before decryption and the database write, so those steps see
            // the server data.
            GetSvrCommidity(rVariant.BookModel);
            CommidityDecrypt cd = new CommidityDecrypt();
            cd.DecryptExcresourceEntity(rVariant.BookModel, true);
            AddDB(rVariant.BookModel);
            ImportData(rVariant.BookModel);
        }
    }
}
