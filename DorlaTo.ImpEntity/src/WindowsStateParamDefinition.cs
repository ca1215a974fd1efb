namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 窗体状态的定义
    /// </summary>
    public static class WindowsStateParamDefinition{

        /// <summary>
        /// （最大化）
        /// </summary>
        public const string MAX = "max";

        /// <summary>
        /// 最小化（还原）
        /// </summary>

        public const string MIN = "min";

        /// <summary>
        /// 显示应用或者组织界面
        /// </summary>
        public const string ORG = "org";
    }
}
