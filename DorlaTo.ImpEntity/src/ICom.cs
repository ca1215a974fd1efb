namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 执行Com调用的接口
    /// </summary>
    public interface ICom {
        /// <summary>
        ///设置
        /// </summary>
        void SetUserInf(UserEntity entity);

        /// <summary>
        /// Receives all four organization levels in one object, province to school.
        /// </summary>
        void SetOrgApps(UserOrganizationscs entity);

        void AddOrgApps(AppProduct entity);
    }
}
