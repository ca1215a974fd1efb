/*
 * Stores and restores a TableObject's TableModel as XML in the file named by its ResourceFileName,
 * creating the folder on save if needed, and inserts text into the table's text control by sending
 * EM_REPLACESEL to RTextHandle.
 */
using System.IO;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using System.Xml.Serialization;

namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    /// <summary>
    /// 类描述：表格对象功能
    /// </summary>
    public class TableObjectAction : ObjectBaseAction
    {
        public TableObjectAction()
        {

        }

        public override void Save(TeachObjectBase obj)
        {
            XmlSerializer ser = new XmlSerializer(typeof(Table));
            // The object must be a TableObject; any other type makes the cast give null, and the
            // next line throws.
            TableObject Table = obj as TableObject;
            if (!Directory.Exists(Path.GetDirectoryName(Table.ResourceFileName)))
                Directory.CreateDirectory(Path.GetDirectoryName(Table.ResourceFileName));
            using (TextWriter writer = new StreamWriter(Table.ResourceFileName))
            {
                ser.Serialize(writer, Table.TableModel);
                writer.Close();
            }
        }

        public override void Load(TeachObjectBase obj)
        {
            TableObject Table = obj as TableObject;
            XmlSerializer ser = new XmlSerializer(typeof(Table));
            Table item = null;
            // FileMode.Open requires the file to exist, so Load throws if Save has not written it
            // yet.
            using (FileStream fson = new FileStream(Table.ResourceFileName, FileMode.Open))
            {
                item = (Table)ser.Deserialize(fson);
                Table.TableModel = item;
            }
        }

        public void InsertSymbol(TeachObjectBase obj, string symbol)
        {
            TableObject Table = obj as TableObject;
            LearningApi.SendMessage(Table.RTextHandle, LearningApi.EM_REPLACESEL, 0, symbol);
        }
    }
}
