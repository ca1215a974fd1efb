/*
 * Removes teaching objects from a page. Each object is taken out of the page's collection, and
 * then a type-specific action, obtained from the teach bus by the object's type id, deletes it.
 */
using System;
using System.Linq;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.ModelService.TeachAction
{
    public class PageAction
    {
        public PageAction()
        {
        }
        #region 删除PageModel中的对象。

        public void RemoveObjectRange(PageModel page, params TeachObjectBase[] objs)
        {
            IObjectBaseAction action;
            foreach (TeachObjectBase obj in objs)
            {
                // The object leaves the page before its type action deletes it.
                page.Objects.Remove(obj);
                action = MyApp.Facade.BusLayer().TeachBus.CreateObjectModelAction(obj.ObjTypeID);
                action.DeleteObject(obj);
            }
        }

        public void RemoveAllObjects(PageModel page)
        {
            // The objects are copied into an array first, because RemoveObjectRange removes from
            // page.Objects and cannot enumerate that same collection while it changes.
            TeachObjectBase[] objects = new TeachObjectBase[page.Objects.Count()];
            int i = 0;
            foreach (TeachObjectBase item in page.Objects)
            {
                objects[i++] = item;
            }
            RemoveObjectRange(page, objects);
        }
        #endregion
    }
}
