/*
 * Holds three integer codes for closing, showing and hiding a window.
 */
namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 窗口操作常量
    /// </summary>
    public class WindowConstant
    {
        public const int CloseWindow = 0x0401;
        public const int ShowWindow = 0x0402;
        public const int HideWindow = 0x0403;
    }
}
