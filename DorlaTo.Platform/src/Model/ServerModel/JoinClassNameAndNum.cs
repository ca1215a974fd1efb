/*
 * One joined class with its id, name and member count, and the wrapper that carries a list of them
 * as result.
 */
using System.Collections.Generic;

namespace DorlaTo.Model.ServerModel
{
    /// <summary>
    /// 加入的云班级：班级名与人数（cl_getJoinClassNameAndNum）
    /// </summary>
    public class JoinClassNameAndNum
    {
        public string classId { get; set; }
        public string className { get; set; }
        public int num { get; set; }
    }

    public class JoinClassNameAndNumResult
    {
        public List<JoinClassNameAndNum> result { get; set; }
    }
}
