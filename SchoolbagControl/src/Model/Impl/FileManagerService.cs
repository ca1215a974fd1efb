/*
 * Declares FileManagerService as an implementation of IFileManager whose class body is empty, so
 * it adds no fields, state or methods of its own.
 */
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Common;
using System.Data.Common;
using System.Data.SQLite;
using SchoolBag.Common;
using ICSharpCode.SharpZipLib.Zip;
using SchoolbagControl.Model.LocalDBData;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows;

namespace SchoolbagControl.Model.Impl
{
    public class FileManagerService : IFileManager
    {
    }
}
