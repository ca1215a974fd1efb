namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 删除个库应用
    /// </summary>
    public class ResponseRemoveApp : Base.RequestHeart2
    {
        public ResponseRemoveApp()
        {
            // Needs body from the base class; content starts as an empty RemoveApp, so deleted is
            // 0 until it is set.
            this.body.content = new RemoveApp();
        }
        public class RemoveApp : ContentBase
        {
            /// <summary>
            /// 应用ID
            /// </summary>
            public string proId { get; set; }
            /// <summary>
            /// 用户ID
            /// </summary>
            public string userId { get; set; }
            /// <summary>
            /// 1=删除 0 =恢复
            /// </summary>
            public int deleted { get; set; }
        }
    }
}
