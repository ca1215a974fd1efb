namespace SchoolbagControl.Model
{
    /// <summary>
    /// These are custom window messages from WM_USER (0x0400) upward. WM_CLOSE here is 0x0402 and
    /// not the system WM_CLOSE.
    /// </summary>
    public class ConstantHelper
    {
        /// <summary>
        /// 显示windows（下载完成）
        /// </summary>
        public static readonly int WM_SHOW = 0x0400;

        /// <summary>
        /// 隐藏windows
        /// </summary>
        public static readonly int WM_HIDE = 0x0401;

        /// <summary>
        /// 是否关闭windows
        /// </summary>
        public static readonly int WM_CLOSE = 0x0402;
    
    }
}
