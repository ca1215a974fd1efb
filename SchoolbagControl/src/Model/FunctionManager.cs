/*
 * Holds static registries shared by the whole application: functions, apps, spaces and frequently
 * used apps, each keyed by a string ID. Alongside them are lists of function IDs grouped into
 * numbered zones. GetInstallFunction picks one zone list from a prefix character,
 * GetAllInstallFunction merges zones 2 through 5, and IsaddFunction recognizes four fixed IDs.
 * Every caller reads and fills the same static instances, and nothing here locks them. AppInfo and
 * AppInfos describe an app, one with launch settings and one with space, organization and icon
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchoolbagControl.Model
{
    public static class FunctionManager
    {
        public static Dictionary<string, AppInfo> AllFunction = new Dictionary<string, AppInfo>();//所有功能
        public static Dictionary<string, AppInfos> AllApps = new Dictionary<string, AppInfos>();//所有应用

        public static Dictionary<string, Data.Space> AllSpaces = new Dictionary<string, Data.Space>();//所有空间

        public static Dictionary<string, Apps> RegularApps = new Dictionary<string, Apps>();//常用应用

        public static List<string> DownLoadedFunction = new List<string>();//已下载功能

        public static List<string> Zore1Function = new List<string>();
        public static List<string> Zore2Function = new List<string>();
        public static List<string> Zore3Function = new List<string>();
        public static List<string> Zore4Function = new List<string>();

        public static List<string> Zore5Function = new List<string>();//外网

        public static List<string> JPFunction = new List<string>();//精品中心

        public static List<string> ZXFunction = new List<string>();//在线学习

        public static List<string> GetAllInstallFunction()
        {
            // Union drops duplicates, so an ID listed in two zones appears once. Order follows
            // zone 2, then 3, 4 and 5, and Zore1Function is not included. Each call builds a new
            // list.
            return Zore2Function.Union(Zore3Function).Union(Zore4Function).Union(Zore5Function).ToList();
        }

        public static List<string> GetInstallFunction(char prechar)
        {
            // The prefix is offset by one zone: '1' returns Zore2Function and '4' returns
            // Zore5Function. These return the shared lists themselves, so changing the result
            // changes the registry. Any other character, including '0', gets a fresh empty list.
            if (prechar == '1') return Zore2Function;
            if (prechar == '2') return Zore3Function;
            if (prechar == '3') return Zore4Function;
            if (prechar == '4') return Zore5Function;
            return new List<string>();
        }

        public static bool IsaddFunction(string functionid)
        {
            // Matching is by exact string, so "1000" matches but "01000" or " 1000" do not; null
            // gives false.
            return functionid == "1000" || functionid == "2000" || functionid == "3000" || functionid == "4000";
        }

        /// <summary>
        /// ID, name and image URL triple used as the value type of RegularApps.
        /// </summary>
        public class Apps
        {
            public string ID { get; set; }

            public string Name { get; set; }

            public string ImgURL { get; set; }

            public Apps(string id, string name, string url)
            {
                ID = id;
                Name = name;
                ImgURL = url;
            }
        }
    }

    /// <summary>
    /// The attribute lets instances go through .NET serialization. Unlike AppInfos, this class
    /// keeps sizes as ints and adds scroll-bar and blackboard display settings.
    /// </summary>
    [Serializable]
    public class AppInfo
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Des { get; set; }

        /// <summary>
        /// 应用类型 1将默认打开window 5外部打开URL
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public int Heigth { get; set; }

        /// <summary>
        /// 启动URL
        /// </summary>
        public string StartURL { get; set; }

        /// <summary>
        /// 是否显示滚动条
        /// </summary>
        public bool ShowScrollBar { get; set; }

        /// <summary>
        /// 是否在黑板栏显示
        /// </summary>
        public int SatchelAppStatues { get; set; }

        /// <summary>
        /// 在黑板栏显示位置
        /// </summary>
        public string AreaSet { get; set; }
    }

    public class AppInfos//应用信息
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public double Heigth { get; set; }

        /// <summary>
        /// 启动UR
        /// </summary>
        public string StartURL { get; set; }

        /// <summary>
        /// 空间ID
        /// </summary>
        public string SpaceID { get; set; }

        /// <summary>
        /// 组织ID
        /// </summary>
        public string OrganID { get; set; }

        /// <summary>
        /// 应用图标
        /// </summary>
        public string ImgURL { get; set; }

        /// <summary>
        /// 应用类型
        /// </summary>
        public int Type { get; set; }
    }
}
