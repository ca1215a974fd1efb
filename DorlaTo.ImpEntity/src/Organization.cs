using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 机构
    /// </summary>
    public class Organization : BaseEntity {
        /// <summary>
        /// 一个组织有很多个空间
        /// </summary>
        public List<Space> Spaces {
            // Null until assigned; no empty list is created by default.
            get;
            set;
        }

    }
}
