using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 空间
    /// </summary>
    public class Space : BaseEntity {

        /// <summary>
        /// Public field rather than property; every new space starts as Nomal unless set, and Apps
        /// starts null.
        /// </summary>
        public SpaceType SpaceType = SpaceType.Nomal;

        /// <summary>
        /// 应用列表
        /// </summary>
        public List<AppProduct> Apps { get; set; }
    }

    /// <summary>
    /// 空间的类型
    /// </summary>
    public enum SpaceType {

        /// <summary>
        /// 普通类型
        /// </summary>
        Nomal,

        /// <summary>
        /// 公共空间
        /// </summary>
        Common
    }
}
