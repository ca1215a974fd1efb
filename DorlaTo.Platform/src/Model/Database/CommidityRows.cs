/*
 * Row classes for the commodity tables. commidity packs several two-bit status fields into
 * data_status and provides set and get helpers for them. It also builds its id from the user and
 * platform ids, and clears or copies all of its properties through reflection.
 */
using System;

namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 商品（教材、教辅、互动图书、外部资源、项目）的本地记录。
    /// data_status 按位保存各状态：删除 0x3，打包 0xC，注册 0x30，上传 0xC0，保存到书架 0x300
    /// （256 表示只导入、未保存到书架）。
    /// </summary>
    public class commidity
    {
        public string id { get; set; }
        public string platform_id { get; set; }
        public string user_platform_id { get; set; }
        public string relation_com_id { get; set; }
        public string com_name { get; set; }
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
        public string imported_time { get; set; }
        public string download_time { get; set; }
        public long download_times { get; set; }
        public string update_time { get; set; }
        public string last_read_time { get; set; }
        public long last_read_pageindex { get; set; }
        public string licensed_path { get; set; }
        public long data_status { get; set; }
        public long shelf_type { get; set; }
        public string shelf_time { get; set; }
        public string shelfer { get; set; }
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

        /// <summary>
        /// The masks do not overlap: bits 0-1 hold delete, 2-3 pack, 4-5 regist, 6-7 upload and 8-9
        /// the shelf status.
        /// </summary>
        const long DeleteMask = 0x3, PackMask = 0xC, RegistMask = 0x30, UploadMask = 0xC0, Save2ShelfMask = 0x300;

        /// <summary>本地 id：用户平台 id 与商品平台 id 组成。</summary>
        public static string MakeId(string userId, string platformId)
        {
            // For user u1 and platform p9 this gives u1_p9; a null part formats as empty, so
            // MakeId(null, "p9") gives _p9.
            return string.Format("{0}_{1}", userId, platformId);
        }

        /// <summary>
        /// Returns a new random GUID in N format: 32 hex digits with no hyphens.
        /// </summary>
        public static string GenerateEncKey(object seed)
        {
            return Guid.NewGuid().ToString("N");
        }

        public string MakePid()
        {
            // Overwrites id, so call it after user_platform_id and platform_id are set;
            // SettleCommidity_ServerRelId sets both and then calls this.
            id = MakeId(user_platform_id, platform_id);
            return id;
        }

        public void SettleCommidity_ServerRelId(string userId, string platformId, string relationComId)
        {
            user_platform_id = userId;
            platform_id = platformId;
            relation_com_id = relationComId;
            MakePid();
        }

        public void SetCommidityContent(string account, string userId)
        {
            user_platform_id = userId;
            importer = account;
            // Local time in the sortable s format, with no time zone.
            imported_time = DateTime.Now.ToString("s");
            // Fills download_time only when it is empty, so a second import keeps the first value.
            if (string.IsNullOrEmpty(download_time)) download_time = imported_time;
        }

        /// <summary>
        /// Clears the field's bits, then ORs in the value masked to the field, so the value must
        /// already be shifted into place. For example, SetDataSave2ShelfStatus(256) on 0x301 gives
        /// 0x101. Passing 1 instead clears the field, because 1 &amp; 0x300 is 0.
        /// </summary>
        void SetBits(long mask, long value) { data_status = (data_status & ~mask) | (value & mask); }

        public void SetDataDeleteStatus(long status) { SetBits(DeleteMask, status); }
        public void SetDataPackStatus(long status) { SetBits(PackMask, status); }
        public void SetDataRegistStatus(long status) { SetBits(RegistMask, status); }
        public void SetDataUploadStatus(long status) { SetBits(UploadMask, status); }
        public void SetDataSave2ShelfStatus(long status) { SetBits(Save2ShelfMask, status); }
        /// <summary>
        /// The delete field starts at bit 0, so its value needs no shift and maps directly to
        /// BookState.
        /// </summary>
        public long GetDataDeleteStatus() { return data_status & DeleteMask; }
        /// <summary>
        /// Returns true only when both shelf bits are zero; ImportShelf (0x100) and any other
        /// nonzero value count as not saved.
        /// </summary>
        public bool IsDataSaved2Shelf() { return (data_status & Save2ShelfMask) == 0; }

        public void EmptyObj()
        {
            // Strings become empty instead of null, and value types get their default value.
            // Activator.CreateInstance on a Nullable<T> type gives null, so nullable columns end
            // up null. Other reference types become null.
            foreach (var p in GetType().GetProperties())
                p.SetValue(this, p.PropertyType == typeof(string) ? string.Empty : (p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null), null);
        }

        public void Copy(commidity source)
        {
            // Copies every public property value from source, including id and data_status; a null
            // source makes GetValue throw.
            foreach (var p in GetType().GetProperties()) p.SetValue(this, p.GetValue(source, null), null);
        }
    }

    public class commidity_book
    {
        public string id { get; set; }
        public string platform_id { get; set; }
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

        public void Copy(commidity_book source)
        {
            // Copies every public property value from source in the same way, including id.
            foreach (var p in GetType().GetProperties()) p.SetValue(this, p.GetValue(source, null), null);
        }
    }

    public class commidity_res_treasure
    {
        public string id { get; set; }
        public string platform_id { get; set; }
    }
}
