/*
 * A tree of dictionary entries in which parent_id names another entry's id. Dic_Svr carries
 * parallel fields under camelCase names.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 系统字典（表 sys_dic），与服务器元数据同步
    /// </summary>
    public partial class sys_dic
    {
        public long id { get; set; }
        public string dic_name { get; set; }
        public string cascade_dic_ids { get; set; }
        public long? child_count { get; set; }
        public long? dic_level { get; set; }
        public long? dic_orderby { get; set; }
        public long? dic_status { get; set; }
        /// <summary>
        /// The @ prefix lets the C# keyword serve as the property name operator.
        /// </summary>
        public string @operator { get; set; }
        public long? parent_id { get; set; }
    }
}
