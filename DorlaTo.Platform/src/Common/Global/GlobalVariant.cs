/*
 * Holds the process-wide state for the current user and derives per-user folders from it. UserDir
 * prefers User, then ResPlatformUser, and the cache folder is built on top of UserDir.
 */
using System;
using System.IO;
using DorlaTo.Model.Database;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.Common.Global
{
    /// <summary>
    /// 全局变量：当前用户和用户目录
    /// </summary>
    public partial class GlobalVariant
    {
        static readonly GlobalVariant instance = new GlobalVariant();

        public static GlobalVariant Instance
        {
            get { return instance; }
        }

        /// <summary>当前登录的用户（UbookUserLogin 登录后设置）</summary>
        public app_user User { get; set; }

        /// <summary>资源平台上的当前用户，带四级机构（省、市、区、学校），由宿主设置</summary>
        public app_user ResPlatformUser { get; set; }

        /// <summary>程序类型名，例如 STUDENT</summary>
        public string ApplicationTypeName { get; set; } = "STUDENT";

        /// <summary>
        /// 当前用户的目录：&lt;程序根目录&gt;\user\&lt;用户ID&gt;\（以分隔符结尾）
        /// </summary>
        public string UserDir
        {
            get
            {
                // With neither user set the id is empty, and Path.Combine("user", "") gives just
                // "user", so the shared user folder is returned. With id 42 the result is
                // MapFilePath of user plus separator plus 42, followed by one more separator.
                string id = User != null ? User.id : ResPlatformUser != null ? ResPlatformUser.id : "";
                return MyApp.Instance.MapFilePath(Path.Combine("user", id)) + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>空间图标的缓存目录，不存在时创建</summary>
        public string UserCacheSpaceDir
        {
            get
            {
                // UserDir already ends with a separator, which Path.Combine accepts. The returned
                // path has no trailing separator, and each read creates the folder if it is
                // missing.
                string dir = Path.Combine(UserDir, "cache", "space");
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
