/*
 * Saves and loads the RTF content of a rich-text teaching object to and from its resource file, on
 * top of the base object handling, and inserts symbols into the live text control.
 */
using System.Windows.Forms;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.Model.TeachModel;
using DorlaTo.Common.FileHelper;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    public class TextObjectAction : ObjectBaseAction
    {
        public override void Save(Model.TeachModel.TeachObjectBase obj)
        {
            base.Save(obj);
            TextObject rt = obj as TextObject;
            FileHelper.SaveString2File(rt.Rtf, obj.ResourceFileName);
            //调整大小时 无非size变化， 在这里刷新下
            rt.ResourceModel.RefreshSize();
        }

        public override void Load(Model.TeachModel.TeachObjectBase obj)
        {
            base.Load(obj);
            TextObject rt = obj as TextObject;
            rt.Rtf = FileHelper.LoadStringFromFile(obj.ResourceFileName);
        }

        public void InsertSymbol(TeachObjectBase obj, string symbol)
        {
            TextObject rt = obj as TextObject;
            // EM_REPLACESEL replaces the current selection, or inserts at the caret when nothing
            // is selected; wParam 0 makes the change impossible to undo.
            LearningApi.SendMessage(rt.RTextHandle, LearningApi.EM_REPLACESEL, 0, symbol);
        }
    }
}
