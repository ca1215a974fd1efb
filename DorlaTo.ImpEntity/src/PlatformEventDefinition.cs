namespace DorlaTo.ImpEntity {
    /// <summary>
    /// Some values repeat text from other constant classes: SHOWUSERINFO matches
    /// ComImportDefinition.SHOWUSERINFO and WINDOWSSTATECHANG matches
    /// NotificationTagDefinitioncs.WINDOWSSTATECHANG, so edit them together.
    /// </summary>
    public static class PlatformEventDefinition {

        /// <summary>
        /// 获取用户登录的事件
        /// </summary>
        public const string SHOWUSERINFO = "showUserInf";

        /// <summary>
        /// 应用下载的事件
        /// </summary>
        public const string APPDOWNLOAD = "appDownload";
        /// <summary>
        /// 机构改变的事件
        /// </summary>
        public const string ORGANIZATIONCHANG = "organizationchang";

        /// <summary>
        /// 空间改变的事件
        /// </summary>
        public const string SPACESCHANG = "spaceschang";

        /// <summary>
        /// 删除的事件
        /// </summary>

        public const string APPDELETE = "appDelete";

        /// <summary>
        /// 平台验证的状态
        /// </summary>
        public const string WINDOWSSTATECHANG = "windowsState";

        /// <summary>
        /// 注销的事件
        /// </summary>

        public const string LOGINOUT = "loginout";

        /// <summary>
        /// 退出平台的标识
        /// </summary>

        public const string EXIT = "exit";

        /// <summary>
        /// 应用搜索
        /// </summary>
        public const string APPSEARCH = "appsearch";

        /// <summary>
        /// 获得窗体参数
        /// </summary>
        public const string FORMLOCATION = "formlocation";
    }
}
