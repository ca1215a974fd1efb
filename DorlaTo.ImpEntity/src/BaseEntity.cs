/*
 * Holds the id, name and cover file name shared by the app, book, organization, space and class
 * entities that derive from it.
 */
namespace DorlaTo.ImpEntity {
    public class BaseEntity {

        public string id {
            get ;
            set ;
        }

        public string name {
            get;
            set;
        }


        /// <summary>
        /// Folder/xxx.xx 应用程序的完整路径名，默认情况下，从配置文件中获取路径，如果需要更换平台界面中的图片，修改配置文件中的目录
        /// </summary>
        public string coverFileName {
            get;
            set;
        }
    }
}
