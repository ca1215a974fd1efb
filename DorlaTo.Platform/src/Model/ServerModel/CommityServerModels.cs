/*
 * Shapes of server replies about goods and books, plus one struct for messages to tool windows.
 * commitySvr is the goods record, commityExSvr adds book fields such as isbn and page count, and
 * commityExMsg wraps a list of them as result. Many numeric fields are nullable, so a missing
 * value reads as null rather than 0.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace DorlaTo.Model.ServerModel
{
    /// <summary>服务器上的商品记录（sh_GetCommidityBookList），com_id 为商品的平台 id</summary>
    public class commitySvr
    {
        public string com_id { get; set; }
        public string relation_com_id { get; set; }
        public string com_name { get; set; }
        /// <summary>
        /// Nullable like the other optional numbers, so consumers must handle null before comparing
        /// or sorting.
        /// </summary>
        public long? com_order { get; set; }
        public long com_type { get; set; }
        public string com_type_name { get; set; }
        public long? content_type { get; set; }
        public string content_type_name { get; set; }
        public long? contentgroup_type { get; set; }
        public string contentgroup_type_name { get; set; }
        public long? usergroup_type { get; set; }
        public string usergroup_name { get; set; }
        public string book_edtion { get; set; }
        public string book_edtion_id { get; set; }
        public string book_in_time { get; set; }
        public string modified_time { get; set; }
        public string modifier { get; set; }
        public string importer { get; set; }
        public long download_times { get; set; }
        public long shelf_type { get; set; }
        public string shelf_time { get; set; }
        public string shelfer { get; set; }
        /// <summary>
        /// A non-nullable double, so an absent price reads as 0.
        /// </summary>
        public double price { get; set; }
        public long recommend { get; set; }
        public double? praise_degree { get; set; }
        public string fascicule { get; set; }
        public string fascicule_id { get; set; }
        public string filename { get; set; }
        public string format { get; set; }
        public string format_name { get; set; }
        public string grade_level { get; set; }
        public string grade_level_id { get; set; }
        public string phase { get; set; }
        public string phase_id { get; set; }
        public string subject { get; set; }
        public string subject_id { get; set; }
        public string publisher { get; set; }
        public string publisher_id { get; set; }
        public string keywords { get; set; }
        public string md5 { get; set; }
        public string remark { get; set; }
        public long? size { get; set; }
        public string sys_version { get; set; }
    }

    /// <summary>按 ISBN 查到的图书：商品记录加图书的扩展字段</summary>
    public class commityExSvr : commitySvr
    {
        public string isbn { get; set; }
        public string title { get; set; }
        public string uri { get; set; }
        public string language { get; set; }
        public string leaner { get; set; }
        public string main_creator { get; set; }
        public long? pagecount { get; set; }
        public string pagesize { get; set; }
        public long? content_page_index { get; set; }
        public long? def_page_index { get; set; }
        public long? printed_time { get; set; }
        public string printedinfo { get; set; }
        public string printedinfo_id { get; set; }
        public string publisher_book_description { get; set; }
        public string has_version { get; set; }
        public string version_of { get; set; }
        public string replaces { get; set; }
        public string replaced_by { get; set; }
        public string rightinfo { get; set; }
    }

    /// <summary>book_BookInfoISBN 的应答</summary>
    public class commityExMsg
    {
        public List<commityExSvr> result { get; set; }
    }

    /// <summary>随 SendMessage 传给学科工具窗口的命令文字</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SENDDATASTRUCT
    {
        /// <summary>
        /// With CharSet.Ansi and sequential layout, the string is marshaled as a pointer to an ANSI
        /// copy, so characters outside the system code page may not survive. The receiving window
        /// reads the text through that pointer.
        /// </summary>
        public string lpData;
    }
}
