/*
 * Sets a shape object's InitID to the given command id, after casting the object with as to
 * ShapeObject.
 */
using System;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.Model.CommidityModel;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class ShapeObjectAction : ObjectBaseAction
    {
        public ShapeObjectAction()
        {
        }

        public void CreateObject(TeachObjectBase teachobj, UInt32 cmdid)
        {
            ShapeObject obj = teachobj as ShapeObject;
            obj.InitID = cmdid;
        }
    }
}
