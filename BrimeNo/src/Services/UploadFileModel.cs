/*
 * Holds one file's name, full path and type as plain get/set properties, with no checks.
 */
namespace BrimeNo.Services
{
    public class UploadFileModel
    {
        private string _fileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        private string _filePath;
        /// <summary>
        /// 文件全路径
        /// </summary>
        public string filePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        /// <summary>
        /// Free text; the listed values are not enforced by this class.
        /// </summary>
        private string _fileType;
        /// <summary>
        /// 文件类型，image,video,sound,file
        /// </summary>
        public string fileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }
    }
}
