namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 参数定义
    /// </summary>
    public static class PlatformParamDefinition {
        /// <summary>
        /// 机构ID
        /// </summary>
        public const string ORGANIZATIONID = "organizationId";

        /// <summary>
        /// 空间机构
        /// </summary>
        public const string SPACESID = "spacesId";
    }
}
