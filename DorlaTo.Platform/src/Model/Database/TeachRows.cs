/*
 * Plain row classes for a book or teaching project, linked only by string ids: a flow node's
 * project_id names a teach_project, a page's flow_node_id names a node, and fill.resource_id and
 * teach_object_property.res_id name resource rows. DbDatasSerializer keeps these rows in flat
 * lists and rebuilds the project tree through those ids, so renaming or retyping a property
 * changes what gets read and written.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>资源记录：书或项目中的一个文件，path 相对于用户的 resource 目录。</summary>
    public class resource
    {
        public string id { get; set; }
        public string commidity_id { get; set; }
        public string commidity_platform_id { get; set; }
        public string user_platform_id { get; set; }
        public string book_name { get; set; }
        public string chapter_id { get; set; }
        public string chapter_name { get; set; }
        /// <summary>
        /// For project resources this holds the zero-based page index. GetResourcesCallback matches
        /// it against PageModel.Index, and matches chapter_id against the flow node id.
        /// </summary>
        public long index_id { get; set; }
        public string title { get; set; }
        /// <summary>
        /// File length in bytes, set by ResourceModel.RefreshSize; it is 0 when the file is
        /// missing.
        /// </summary>
        public long size { get; set; }
        public double x { get; set; }
        public double y { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public string res_type { get; set; }
        public string res_type_name { get; set; }
        public string res_format { get; set; }
        public string format_name { get; set; }
        public string res_content_type { get; set; }
        public string res_content_type_name { get; set; }
        public string res_media_type { get; set; }
        public string res_media_type_name { get; set; }
        /// <summary>
        /// ResourceVo.ToEntity writes 1 for a hotzone and null otherwise, never 0.
        /// </summary>
        public long? is_hotzone { get; set; }
        public string create_time { get; set; }
        public string last_change_time { get; set; }
        public string filename { get; set; }
        public string path { get; set; }

        /// <summary>
        /// Copies every public property by reflection, id and path included. A caller that needs a
        /// distinct row, such as TeachObjectBase.Clone, must overwrite id, filename and path
        /// afterwards.
        /// </summary>
        public void Copy(resource source)
        {
            foreach (var p in GetType().GetProperties()) p.SetValue(this, p.GetValue(source, null), null);
        }
    }

    public class book_mark
    {
        public string id { get; set; }
        public string commdity_id { get; set; }
        public long page_index { get; set; }
        public string title { get; set; }
        public string create_time { get; set; }
    }

    public class teach_project
    {
        public string id { get; set; }
        public string def_page_fill_id { get; set; }
        public string tag { get; set; }
    }

    public class teach_flow_node
    {
        public string id { get; set; }
        public string project_id { get; set; }
        /// <summary>
        /// GetFlowNodeCallback sorts a project's nodes by this value; ties keep their list order.
        /// </summary>
        public long node_index { get; set; }
    }

    public class teach_page
    {
        public string id { get; set; }
        public string back_fill_id { get; set; }
        public string flow_node_id { get; set; }
        public long page_index { get; set; }
        public string thumbFileName { get; set; }
    }

    public class teach_object_property
    {
        public string id { get; set; }
        public string res_id { get; set; }
        public string name { get; set; }
        public string the_value { get; set; }
    }

    public class fill
    {
        public string id { get; set; }
        public string resource_id { get; set; }
    }

    /// <summary>扩展表：tableName/tableValue 指向另一表的行，ext0 保存模型的其他属性，ext1 为项目 id。</summary>
    public class table_extension
    {
        public string id { get; set; }
        /// <summary>
        /// Holds the row's class name from GetType().Name: teach_flow_node, teach_page, or resource
        /// for page objects.
        /// </summary>
        public string tableName { get; set; }
        public string tableValue { get; set; }
        public string ext0 { get; set; }
        public string ext1 { get; set; }
    }
}
