/*
 * The server form of dictionary entries, plus the list wrapper the reply delivers under result.
 * The fields parallel the local sys_dic row, with parentId linking an entry to its parent's dicID.
 */
using System.Collections.Generic;

namespace DorlaTo.Model.ServerModel
{
    /// <summary>
    /// 服务器字典项（sync_ClientMetaData）
    /// </summary>
    public class Dic_Svr
    {
        public long dicID { get; set; }
        public string dicName { get; set; }
        public long? dicLevel { get; set; }
        public long? dicOrderBy { get; set; }
        public long? dicStatus { get; set; }
        public long? parentId { get; set; }
        public long? childCount { get; set; }
        public string cascadeDicIds { get; set; }
        public string sysAdmin { get; set; }
    }

    public class Dic_SvrList
    {
        public List<Dic_Svr> result { get; set; }
    }
}
