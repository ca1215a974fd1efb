using System.Collections.Generic;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>
    /// 系统字典
    /// </summary>
    public interface ISysdicDao
    {
        /// <summary>写入（同步）字典项，已有的同号项被替换</summary>
        void AddSys_dics(List<sys_dic> dics);
    }
}
