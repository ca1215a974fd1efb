/*
 * Keeps a registry of teaching control types discovered through MEF and builds controls, models
 * and model actions from them. LoadAllTeachControlTypeMetaData must run first: it composes this
 * instance from assemblies in the application's bin folder, fills TeachControlType, and has each
 * type load its metadata. Before that call TeachControlType is null, so every lookup or foreach
 * here would throw a NullReferenceException. The creation methods resolve a type by its MEF
 * metadata ID and throw when none matches. The other lookups scan by file extension or by TypeID
 * and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorlaTo.ICore.ITeach;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using DorlaTo.Common.Global;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Extensions;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.ResModel;

namespace DorlaTo.ModelService.Service
{
    public class TeachControlTypeFactory : ITeachControlTypeFactory
    {
        /// <summary>
        /// Filled by ComposeParts. Metadata exposes ControlTypeID without creating the export;
        /// reading Value creates it.
        /// </summary>
        [ImportMany]
        public Lazy<ITeachControlType, IControlTypeID>[] TeachControlType { get; private set; }

        /// <summary>
        /// Resolves the type, rejects material the type cannot show, then creates the control. It
        /// attaches the control to its own View so the view can later lead back to the control.
        /// </summary>
        public ITeachControl ControlInstanceNew(string controlID, string material, params object[] paramters)
        {

            controlID.Require("controlID").NotEmpty();
            controlID.Require("material").NotEmpty();
            var teachControlType = this.FindControlTypeByID(controlID);
            if (teachControlType == null)
                throw new Exception("此控件类型还没有注册");
            if (!teachControlType.CanShow(material))
                throw new Exception(string.Format("此{0}素材无法用{0}控件展示!",
                                                  teachControlType.TeachControlMetaValue.DisplayName));
            // A null params array is passed on as null; otherwise the arguments are copied into a
            // new list.
            var control = teachControlType.ControlNewMethod(paramters == null ? null : new List<object>(paramters));
            DorlaTo.ICore.ITeach.ControlExtension.SetTeachControl(control.View, control);
            return control;
        }
        /// <summary>
        /// Same lookup as ControlInstanceNew but with no CanShow check, since only a model is built
        /// from the resource and page.
        /// </summary>
        public TeachObjectBase ModelInstanceNew(string controlID, ResourceBase res, DorlaTo.Model.TeachModel.PageModel page, params object[] paramters)
        {

            controlID.Require("controlID").NotEmpty();
            var teachControlType = this.FindControlTypeByID(controlID);
            if (teachControlType == null)
                throw new Exception("此控件类型还没有注册");
            return teachControlType.ModelNewMethod(res, page, paramters == null ? null : new List<object>(paramters));
        }
        public IObjectBaseAction ModelActionInstanceNew(string controlID)
        {
            // There is no empty check here, so an ID that matches no registered type ends in the
            // "not registered" exception.
            var teachControlType = this.FindControlTypeByID(controlID);
            if (teachControlType == null)
                throw new Exception("此控件类型还没有注册");
            return teachControlType.ModelActionNewMehtod();
        }

        public void LoadAllTeachControlTypeMetaData()
        {
            // The search pattern is the application type name followed by
            // ".DorlaTo.CommonCon.dll", so only matching assemblies in bin are scanned.
            var catalog = new DirectoryCatalog(MyApp.Instance.MapFilePath("bin"), GlobalVariant.Instance.ApplicationTypeName + ".DorlaTo.CommonCon.dll");
            var container = new CompositionContainer(catalog);
            container.ComposeParts(this);
            foreach (var item in this.TeachControlType)
            {
                // Reading Value here creates every exported type before its metadata is loaded.
                item.Value.LoadTeachControlMetaData();
            }
        }
        public void UnLoadAllTeachControlTypeMetaData()
        {
            // Relies on a prior load; otherwise TeachControlType is still null.
            foreach (var item in this.TeachControlType)
            {
                item.Value.UnloadTeachControlMetaData();
            }
        }
        public ITeachControlType[] GetAllTeachControlType()
        {
            // Reading Value creates any export not yet created.
            var res = this.TeachControlType.Select(item => item.Value);
            return res.ToArray();
        }
        private ITeachControlType FindControlTypeByID(string controlID)
        {

            ITeachControlType teachControlType = null;


            // Linear scan over metadata; with duplicate IDs the first export wins, and null is
            // returned when none matches.
            foreach (var itemTeachControlTypeProvider in this.TeachControlType)
            {
                if (itemTeachControlTypeProvider.Metadata.ControlTypeID == controlID)
                {
                    teachControlType = itemTeachControlTypeProvider.Value;
                    break;
                }
            }
            return teachControlType;
        }

        public ITeachControlType ExtName2ITeachControlType(string name)
        {
            // A name with a dot is reduced to its lowercase extension without dots, so
            // "Lesson.MP4" gives "mp4". A bare "MP4" also gives "mp4".
            string strExt = name.Contains(".") ? Path.GetExtension(name).ToLower().Replace(".", "") : name.ToLower();
            DorlaTo.Model.TeachModel.TeachControlMeta tempMedia = null;
            // Returns the first type whose ExtNames contains the extension, creating each export
            // it visits.
            foreach (var item in this.TeachControlType)
            {
                tempMedia = item.Value.TeachControlMetaValue;
                if (tempMedia.ExtNames.Contains(strExt)) return item.Value;
            }
            return null;
        }
        /// <summary>
        /// 返回契约名对应的ITeachControlType
        /// </summary>
        /// <param name="contractName"></param>
        /// <returns></returns>
        public ITeachControlType FindITeachControlTypeByContractName(string contractName)
        {
            // Compares TeachControlMetaValue.TypeID rather than the MEF ControlTypeID used by
            // FindControlTypeByID; the first match wins.
            foreach (var item in this.TeachControlType)
            {
                if (item.Value.TeachControlMetaValue.TypeID == contractName) return item.Value;
            }
            return null;
        }


    }
}
