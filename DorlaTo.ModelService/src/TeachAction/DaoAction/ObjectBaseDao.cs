/*
 * Stores a teaching object as a resource row plus a tab-index property row through Factory.DbData,
 * and rebuilds the objects of a page from those rows. Save fills both rows from the object, lets
 * the type-specific model action save its part, then adds the resource. It adds the property only
 * when that insert succeeds. Load reverses this for each resource of a page and finishes with the
 * type-specific action's Load. Factory must be set before Save or Load. DeletByNode works directly
 * on the DAO layer instead.
 */
using System;
using System.Linq;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.Database;
using DorlaTo.Common.FileHelper;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.CommidityModel;
using DorlaTo.ModelService.ResAction;
using DorlaTo.Platform.Core.Service;
namespace DorlaTo.ModelService.TeachAction.DaoAction
{
    public class ObjectBaseDao
    {
        private TeachActionFactory factory;
        public TeachActionFactory Factory
        {
            get { return factory; }
            set { factory = value; }
        }
        /// <summary>
        /// The order matters: both rows are filled before anything is written, so the stored values
        /// match the object. The property row is written only if Addresource reports success.
        /// </summary>
        public void Save(TeachObjectBase obj)
        {
            SaveResource(obj);
            SaveExtProperty(obj);
            var objAction = DorlaTo.Platform.Core.App.MyApp.Facade.BusLayer().TeachBus.CreateObjectModelAction(obj.ObjTypeID);
            objAction.Save(obj);
            var isSuccess = Factory.DbData.Addresource(obj.ResourceModel);
            if (isSuccess)
            {
                Factory.DbData.Addteach_object_property(Factory.GeneratePID(obj));
            }
        }
        private void SaveResource(TeachObjectBase obj)
        {
            // The casts require ResourceModel to be a ResourceBase and ProjectModelValue a
            // BookModel; any other type throws InvalidCastException.
            var resource = ((ResourceBase)obj.ResourceModel).res;
            resource.commidity_id = obj.ProjectModelValue.Teach_project.id;
            resource.commidity_platform_id = ((BookModel)(obj.ProjectModelValue)).commidity.platform_id;
            resource.book_name = ((BookModel)(obj.ProjectModelValue)).commidity.com_name;
            resource.index_id = obj.PageIndex;
            resource.chapter_id = obj.PageModel.NodeModelValue.NodeId;
            resource.chapter_name = obj.PageModel.NodeModelValue.NodeName;
            resource.title = obj.Name;
            // The size is read from the file on disk, so the resource file must already exist at
            // its full file name.
            resource.size = FileHelper.GetFileSize(((ResourceBase)obj.ResourceModel).GetFullFileName());
            resource.x = obj.Location.X;
            resource.y = obj.Location.Y;
            resource.width = obj.Size.Width;
            resource.height = obj.Size.Height;
            resource.res_media_type = obj.TeachControlMetaValue.TypeID;
            resource.res_media_type_name = obj.TeachControlMetaValue.DisplayName;
        }
        private void SaveExtProperty(TeachObjectBase obj)
        {
            // The property row and its generated key are created only once, and later saves reuse
            // the same id.
            if (obj.ObjProptrey == null)
            {
                obj.ObjProptrey = new teach_object_property();
                obj.ObjProptrey.id = DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateDataBaseTools().GenerateEncKey();
            }
            obj.ObjProptrey.res_id = ((ResourceBase)obj.ResourceModel).res.id;
            obj.ObjProptrey.name = TeachObjectBase.TabIndexName;
            // Stored as text; Load parses it back with Convert.ToInt32.
            obj.ObjProptrey.the_value = obj.TabIndex.ToString();
        }
        public TeachObjectBase[] Load(PageModel page)
        {
            // The array length is taken from the resource count, and each resource fills one slot
            // in order.
            var resources = this.Factory.DbData.GetResourcesCallback(page);
            var result = new TeachObjectBase[resources.Count()];
            ResourceAction action = new ResourceAction();
            var daoTeachObjet = DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateTeachObjectDao();
            int index = 0;
            foreach (var item in resources)
            {
                var temp = (ResourceModel)Factory.GetResourceDao.LoadResource(item.id, "ucl");
                // The concrete object type is chosen by the resource's stored media type.
                TeachObjectBase tempObj = DorlaTo.Platform.Core.App.MyApp.Facade.BusLayer().TeachBus.CreateObjectModel(item.res_media_type, (ResourceBase)temp, page, null);
                var tempTeachObject = Factory.DbData.GetObjectCallback(item);
                // Tab index, PID and extra properties are restored only when a property row
                // exists; otherwise the object keeps its defaults.
                if (tempTeachObject != null)
                {
                    tempObj.TabIndex = Convert.ToInt32(tempTeachObject.the_value);
                    tempObj.ObjProptrey = tempTeachObject;
                    // The extension row is matched by the resource entity's runtime type name and
                    // id. Its id becomes the PID and its ext0 text is parsed back into properties.
                    var tableExtension = Factory.DbData.FindTableExtension(t => t.tableName == item.GetType().Name && t.tableValue == item.id);
                    tempObj.PID = tableExtension.id;
                    Factory.DbData.ObjectPropertyFromString(tempObj, tableExtension.ext0);
                }
                // The page is set before the type-specific Load runs, so that action sees the
                // finished object.
                tempObj.PageModel = page;
                var objAction = DorlaTo.Platform.Core.App.MyApp.Facade.BusLayer().TeachBus.CreateObjectModelAction(tempObj.ObjTypeID);
                objAction.Load(tempObj);
                result[index++] = tempObj;
            }
            return result;
        }
        public void DeletByNode(teach_flow_node node)
        {
            var daoResource = DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateResourceDao();
            var resourceSet = daoResource.GetResourcesByCriteria(r => r.chapter_id == node.id);
            var daoTeachObjet = DorlaTo.Platform.Core.App.MyApp.Facade.DaoLayer().CreateTeachObjectDao();
            // For each resource in the node's chapter, its tab-index property is removed first
            // when present, then the resource itself.
            foreach (var item in resourceSet)
            {
                teach_object_property objProperty;
                if (daoTeachObjet.TryGetObject(o => (o.res_id == item.id && o.name == TeachObjectBase.TabIndexName), out objProperty))
                {
                    daoTeachObjet.DeleteObject(objProperty);
                }
                daoResource.DeleteResource(item);
            }
        }
    }
}
