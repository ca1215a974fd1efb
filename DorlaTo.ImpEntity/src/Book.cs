namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 图书
    /// </summary>
    public class Book : BaseEntity{

        /// <summary>
        /// 读写图书需要的应用程序Id
        /// </summary>
        public string UCBookAppId {
            // Holds an app id as a string; nothing here checks that the app exists.
            get;
            set;
        }
    }
}
