/*
 * Describes one unpacked package. ImportFromFile sets EpubFileName and TempUserPackingDir, and
 * every other path is derived from TempUserPackingDir with backslash separators, so reading one
 * before that is set gives a path such as "\database".
 */
using DorlaTo.Model.CommidityModel;

namespace DorlaTo.BookPack.Do
{
    /// <summary>
    /// 解开的包：临时目录下 database\（commidity.xml、commidity_book.xml、resource.xml、
    /// projectdb.xml、projectdbVersion.xml），entity\、pages\、thumbs\、resource\，cover.png，chapter.xml。
    /// </summary>
    public class PubRVariant
    {
        /// <summary>
        /// Not set by ImportFromFile.
        /// </summary>
        public BookModel BookModel { get; set; }

        /// <summary>包文件</summary>
        public string EpubFileName { get; set; }

        public string TempUserPackingDir { get; set; }

        public string TempUserPackingDatabaseDir { get { return TempUserPackingDir + "\\database"; } }

        public string TempUserCommidity { get { return TempUserPackingDatabaseDir + "\\commidity.xml"; } }

        public string TempUserCommidity_book { get { return TempUserPackingDatabaseDir + "\\commidity_book.xml"; } }

        /// <summary>entity、pages、thumbs 所在的目录</summary>
        public string TempUserPackingOpsDirs { get { return TempUserPackingDir; } }

        public string TempUserPackingCover { get { return TempUserPackingDir + "\\cover.png"; } }

        public string TempUserPackingChapter { get { return TempUserPackingDir + "\\chapter.xml"; } }

        public string TempUserPackingResourceDir { get { return TempUserPackingDir + "\\resource"; } }
    }
}
