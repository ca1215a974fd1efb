/*
 * Gathers every row of one teaching project into flat lists for saving, and hands them back when
 * the project tree is rebuilt. The Add methods take models and replace any row with the same id,
 * except Addresource, which keeps the first. Nodes, pages and page objects also each get a
 * table_extension row holding their PID and a JSON snapshot of their simple properties. Set
 * teach_project before adding models, because each extension row copies its id into ext1 and gets
 * null otherwise.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorlaTo.Model
{
    /// <summary>
    /// 一个教学项目的全部数据行（XmlSerializer 可读写）。节点、页面和对象各有一条扩展行
    /// table_extension：tableName/tableValue 指向数据行，id 为模型的 PID，ext0 为模型其余属性的 JSON。
    /// </summary>
    public class DbDatasSerializer
    {
        /// <summary>
        /// The constructor stamps each new instance with this value. XmlSerializer runs the
        /// constructor before reading, so a stored ProjectVersion overwrites it, and data without
        /// one reads as current.
        /// </summary>
        public const string CurrentVersion = "3.0";

        public DbDatasSerializer()
        {
            ProjectVersion = CurrentVersion;
            teach_flow_nodelist = new List<teach_flow_node>();
            teach_pagelist = new List<teach_page>();
            filllist = new List<fill>();
            resourcelist = new List<resource>();
            teach_object_propertylist = new List<teach_object_property>();
            table_extension = new List<table_extension>();
        }

        public string ProjectVersion { get; set; }
        public commidity commidity { get; set; }
        public teach_project teach_project { get; set; }
        public List<teach_flow_node> teach_flow_nodelist { get; set; }
        public List<teach_page> teach_pagelist { get; set; }
        public List<fill> filllist { get; set; }
        public List<resource> resourcelist { get; set; }
        public List<teach_object_property> teach_object_propertylist { get; set; }
        public List<table_extension> table_extension { get; set; }

        public void Addfill(FillModel fill)
        {
            if (fill == null || fill.Fill == null) return;
            // Removing by id first keeps one fill per id, so re-adding an edited fill replaces the
            // old row.
            filllist.RemoveAll(f => f.id == fill.Fill.id);
            filllist.Add(fill.Fill);
            if (fill.Resource != null) Addresource(fill.Resource);
        }

        /// <summary>
        /// node and its Teach_flow_node must be non-null. The extension row is keyed by the name
        /// teach_flow_node and the node id.
        /// </summary>
        public void Addteach_flow_node(NodeModel node)
        {
            teach_flow_nodelist.RemoveAll(n => n.id == node.Teach_flow_node.id);
            teach_flow_nodelist.Add(node.Teach_flow_node);
            AddExtension(node, node.Teach_flow_node.GetType().Name, node.Teach_flow_node.id);
        }

        public void Addteach_page(PageModel page)
        {
            teach_pagelist.RemoveAll(p => p.id == page.Teach_page.id);
            teach_pagelist.Add(page.Teach_page);
            AddExtension(page, page.Teach_page.GetType().Name, page.Teach_page.id);
        }

        /// <summary>对象的属性行，扩展行挂在对象的资源行上。</summary>
        public void Addteach_object_property(TeachObjectBase obj)
        {
            if (obj.ObjProptrey != null)
            {
                teach_object_propertylist.RemoveAll(p => p.id == obj.ObjProptrey.id);
                teach_object_propertylist.Add(obj.ObjProptrey);
            }
            // obj.ResourceModel and its res must be non-null, and the extension row is keyed by
            // the name resource. The resource row itself is not added here, so Addresource must be
            // called for it separately.
            var res = obj.ResourceModel.res;
            AddExtension(obj, res.GetType().Name, res.id);
        }

        /// <summary>资源行已在时不再加入，返回 false。</summary>
        public bool Addresource(ResourceBase res)
        {
            // Also returns false for a null model or row. Adding r1 twice leaves the first
            // instance in the list, so edits later made on a different instance with that id are
            // not stored.
            if (res == null || res.res == null) return false;
            if (resourcelist.Any(r => r.id == res.res.id)) return false;
            resourcelist.Add(res.res);
            return true;
        }

        void AddExtension(DependencyProperty model, string tableName, string tableValue)
        {
            // Matching on tableName and tableValue rather than id means a model re-added with a
            // new PID still replaces its old extension row.
            table_extension.RemoveAll(t => t.tableName == tableName && t.tableValue == tableValue);
            table_extension.Add(new table_extension
            {
                id = model.PID,
                tableName = tableName,
                tableValue = tableValue,
                ext0 = ObjectPropertyToString(model),
                ext1 = teach_project == null ? null : teach_project.id
            });
        }

        public fill GetFillCallback(string fillId)
        {
            return filllist.FirstOrDefault(f => f.id == fillId);
        }

        public IEnumerable<teach_flow_node> GetFlowNodeCallback(ProjectModel project)
        {
            // Sorted by node_index and copied with ToList, so the result stays the same when the
            // list is edited later.
            return teach_flow_nodelist.Where(n => n.project_id == project.Teach_project.id).OrderBy(n => n.node_index).ToList();
        }

        public IEnumerable<teach_page> GetPagesCallback(NodeModel node)
        {
            return teach_pagelist.Where(p => p.flow_node_id == node.NodeId).OrderBy(p => p.page_index).ToList();
        }

        public resource GetResourceCallback(string resId)
        {
            return resourcelist.FirstOrDefault(r => r.id == resId);
        }

        public IEnumerable<resource> GetResourcesCallback(PageModel page)
        {
            // Here chapter_id holds the flow node id and index_id the page index. For example,
            // page Index 2 of node n1 gets the rows with chapter_id n1 and index_id 2.
            return resourcelist.Where(r => r.chapter_id == page.NodeModelValue.NodeId && r.index_id == page.Index).ToList();
        }

        public teach_object_property GetObjectCallback(resource res)
        {
            // Returns the resource's property row named by TeachObjectBase.TabIndexName, or null
            // when there is none.
            return teach_object_propertylist.FirstOrDefault(o => o.res_id == res.id && o.name == TeachObjectBase.TabIndexName);
        }

        public table_extension FindTableExtension(Func<table_extension, bool> predicate)
        {
            return table_extension.FirstOrDefault(predicate);
        }

        /// <summary>模型的简单属性（文字、数字、枚举、位置、大小）写成 JSON。</summary>
        public static string ObjectPropertyToString(object obj)
        {
            var jo = new JObject();
            foreach (var p in obj.GetType().GetProperties())
            {
                // PID is skipped because table_extension.id stores it. For a PageModel only Index
                // is written: PageNumber has no setter, and ImagePath has a private one, which
                // GetSetMethod() reports as null.
                if (p.Name == "PID" || !p.CanRead || !p.CanWrite || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0) continue;
                var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // Class-typed properties other than string, such as PageModel or ResourceModel,
                // are skipped, so the JSON holds no object graph. IntPtr and UIntPtr count as
                // primitive in .NET and are excluded explicitly, and a nullable type is tested by
                // its underlying type.
                if (!(t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) && t != typeof(string) && !t.IsEnum && t != typeof(Point) && t != typeof(Size) && t != typeof(decimal))
                    continue;
                var v = p.GetValue(obj, null);
                jo[p.Name] = v == null ? JValue.CreateNull() : JToken.FromObject(v);
            }
            return jo.ToString(Formatting.None);
        }

        /// <summary>
        /// Null or empty text leaves obj unchanged. Otherwise the matching JSON properties are set
        /// on the existing object and all other properties keep their values.
        /// </summary>
        public void ObjectPropertyFromString(object obj, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            JsonConvert.PopulateObject(text, obj);
        }
    }
}
