using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 传递事件参数的接口
    /// </summary>
    public interface IPlatformEventParam {


        /// <summary> 
        /// 参数
        /// </summary>
        string ComImportDefinition {
            get;
            set;
        }


        /// <summary>
        ///传递事件的参数类型
        /// </summary>
        Dictionary<string, string> Params {
            // String-to-string map; any other value must be turned into text before being passed.
            get;
            set;
        }
    } 
}
