using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using Xceed.Zip;
using SchoolbagControl.Common;
using Xceed.FileSystem;
using System.Data.Common;
using System.Data.SQLite;
using SchoolBag.Common;
using ICSharpCode.SharpZipLib.Zip;
using ResPlatform.UCBook.ImpEntity;
using SchoolbagControl.Control;
using SchoolbagControl.Model.LocalDBData;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// Service behind the IFileManager interface. The class declares no members of its own.
    /// </summary>
    public class FileManagerService : IFileManager
    {
    }
}
