// Stand-in for the maker's teaching-control plug-in (not in the repository), which 004's
// TeachControlTypeFactory loads with MEF. It exports one ITeachControlType per kind of object
// 004 has an action for: each makes the object model (with its resource), the object's action
// from 004, and a plain WinForms view as the control.
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using DorlaTo.ICore.ITeach;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.ModelService.TeachAction;
using DorlaTo.ModelService.TeachAction.ObjectAction;

namespace DorlaTo.CommonCon
{
    public abstract class TeachControlTypeBase<TModel, TAction> : ITeachControlType
        where TModel : TeachObjectBase, new()
        where TAction : ObjectBaseAction, new()
    {
        readonly string typeId, displayName;
        readonly string[] extNames;

        protected TeachControlTypeBase(string typeId, string displayName, params string[] extNames)
        {
            this.typeId = typeId;
            this.displayName = displayName;
            this.extNames = extNames;
        }

        public TeachControlMeta TeachControlMetaValue { get; private set; }

        public bool CanShow(string material)
        {
            string ext = System.IO.Path.GetExtension(material ?? "").TrimStart('.').ToLower();
            return extNames.Length == 0 || extNames.Contains(ext);
        }

        public ITeachControl ControlNewMethod(List<object> paramters)
        {
            return new TeachControl(new Label { Text = displayName });
        }

        public TeachObjectBase ModelNewMethod(ResourceBase res, PageModel page, List<object> paramters)
        {
            return new TModel
            {
                ObjTypeID = typeId,
                Name = res == null || res.res == null ? displayName : res.res.title,
                ResourceModel = res as ResourceModel,
                PageModel = page,
                TeachControlMetaValue = TeachControlMetaValue
            };
        }

        public IObjectBaseAction ModelActionNewMehtod()
        {
            return new TAction();
        }

        public void LoadTeachControlMetaData()
        {
            TeachControlMetaValue = new TeachControlMeta { TypeID = typeId, DisplayName = displayName, ExtNames = extNames.ToList() };
        }

        public void UnloadTeachControlMetaData()
        {
            TeachControlMetaValue = null;
        }
    }

    class TeachControl : ITeachControl
    {
        public TeachControl(object view)
        {
            View = view;
        }

        public object View { get; private set; }
    }

    [Export(typeof(ITeachControlType)), ExportMetadata("ControlTypeID", "text")]
    public class TextControlType : TeachControlTypeBase<TextObject, TextObjectAction>
    {
        public TextControlType() : base("text", "文本", "rtf", "txt") { }
    }

    [Export(typeof(ITeachControlType)), ExportMetadata("ControlTypeID", "picture")]
    public class PictureControlType : TeachControlTypeBase<TeachObjectBase, PictureObjectAction>
    {
        public PictureControlType() : base("picture", "图片", "jpg", "jpeg", "png", "gif", "bmp") { }
    }

    [Export(typeof(ITeachControlType)), ExportMetadata("ControlTypeID", "table")]
    public class TableControlType : TeachControlTypeBase<TableObject, TableObjectAction>
    {
        public TableControlType() : base("table", "表格", "xml") { }
    }

    [Export(typeof(ITeachControlType)), ExportMetadata("ControlTypeID", "sound")]
    public class SoundControlType : TeachControlTypeBase<TeachObjectBase, SoundObjectAction>
    {
        public SoundControlType() : base("sound", "声音", "mp3", "wav", "wma") { }
    }

    [Export(typeof(ITeachControlType)), ExportMetadata("ControlTypeID", "video")]
    public class VideoControlType : TeachControlTypeBase<TeachObjectBase, VideoObjectAction>
    {
        public VideoControlType() : base("video", "视频", "mp4", "avi", "wmv") { }
    }
}
