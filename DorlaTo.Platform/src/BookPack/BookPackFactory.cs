/*
 * Chooses the model class and the extension-record reader for a commodity from its com_type code.
 * On import, CreateCommidityModel builds the model, then Factory.Instance.CreateReadCommidityEx
 * loads commidity_book.xml into the record type matching the same code, and the loaded record's id
 * fields are overwritten from the current commodity.
 */
using System.IO;
using System.Xml.Serialization;
using DorlaTo.BookPack.Interface;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Model.Database;
using DorlaTo.Model.TeachModel;

namespace DorlaTo.BookPack.Interface
{
    /// <summary>读取包里的商品扩展记录（database\commidity_book.xml）。</summary>
    public interface IReadCommidityEx
    {
        /// <summary>
        /// Returns a new record when fileName does not exist, so the result is never null.
        /// </summary>
        object ReadCommidityEx(string fileName, commidity commidity);
    }
}

namespace DorlaTo.BookPack.Factory
{
    public static class CommidityModelFactory
    {
        /// <summary>按 com_type 建模型：1 教材，2 互动图书，3 外部资源，24 教辅，1000 项目。</summary>
        public static BookModel CreateCommidityModel(long comType)
        {
            switch (comType)
            {
                case 1: return new TeachMatlModel();
                case 2: return new MultimediaBookModel();
                case 3: return new ExcResourceModel();
                case 24: return new TeachAssModel();
                case 1000: return new ProjectModel();
                // Any unlisted code, including 0, falls back to a plain BookModel.
                default: return new BookModel();
            }
        }
    }

    public class Factory
    {
        /// <summary>
        /// Single shared instance; it holds no state, so each reader it returns is independent.
        /// </summary>
        private static readonly Factory instance = new Factory();

        public static Factory Instance
        {
            get { return instance; }
        }

        public IReadCommidityEx CreateReadCommidityEx(long comType)
        {
            switch (comType)
            {
                // Treasure and book records take both id and platform_id from the commodity;
                // project records (1000) take only id.
                case 3: return new ReadCommidityEx<commidity_res_treasure>((r, c) => { r.id = c.id; r.platform_id = c.platform_id; });
                case 1000: return new ReadCommidityEx<teach_project>((r, c) => { r.id = c.id; });
                default: return new ReadCommidityEx<commidity_book>((r, c) => { r.id = c.id; r.platform_id = c.platform_id; });
            }
        }

        /// <summary>扩展记录以 XmlSerializer 保存；读出后 id 跟随当前用户的商品 id。没有文件时新建一条。</summary>
        class ReadCommidityEx<T> : IReadCommidityEx where T : new()
        {
            /// <summary>
            /// Copies the current commodity's identifiers onto the loaded record.
            /// </summary>
            readonly System.Action<T, commidity> settle;

            public ReadCommidityEx(System.Action<T, commidity> settle)
            {
                this.settle = settle;
            }

            object IReadCommidityEx.ReadCommidityEx(string fileName, commidity commidity)
            {
                T ex;
                // A missing file is not an error: the new T() branch gives a default record, which
                // is why T needs a parameterless constructor.
                if (File.Exists(fileName))
                {
                    using (var stream = File.OpenRead(fileName))
                        ex = (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
                else
                {
                    ex = new T();
                }
                // Runs on both branches, so any ids stored in the file are replaced by the current
                // commodity's.
                settle(ex, commidity);
                return ex;
            }
        }
    }
}
