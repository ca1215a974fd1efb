namespace SchoolbagControl.Control
{
    // Option enums of the message box. The numbers are WinBox's own imgType/location values
    // (imgType 1 exclamation, 2 cross, 3 approve with the cancel button; location 1 centre).

    /// <summary>按钮（作为 location 传入：居中）</summary>
    public enum WinBoxButton { OK = 1, OKCancel = 1 }

    /// <summary>图标（作为 imgType 传入）</summary>
    public enum WinBoxIcon { Info = 3, alertIcon = 1, warningIcon = 1, Windows7 = 2 }

    public enum WinBoxType { OkCancle }

    public enum WinBoxImage { Ok = 1, Error = 2, Help = 1 }

    public enum WinBoxButtons { OK, YesNo }

    public enum WinBoxButtonType { OK, OKCancel }

    public enum WinBoxBotton { OK }

    public partial class WinBox
    {
        public enum btnStyleEnum { YESNO }

        /// <summary>
        /// Two buttons need imgType 3, the only type that shows the cancel button.
        /// </summary>
        private static int ImgTypeOf(bool twoButtons, int icon)
        {
            return twoButtons ? 3 : icon;
        }

        public WinBox(string content, string title, WinBoxType type, WinBoxIcon icon)
            : this(content, title, ImgTypeOf(type == WinBoxType.OkCancle, (int)icon), 1)
        {
        }

        public WinBox(string content, string title, WinBoxImage image, WinBoxButtons buttons)
            : this(content, title, ImgTypeOf(buttons == WinBoxButtons.YesNo, (int)image), 1)
        {
        }

        public WinBox(string content, string title, WinBoxButtonType buttons, WinBoxIcon icon)
            : this(content, title, ImgTypeOf(buttons == WinBoxButtonType.OKCancel, (int)icon), 1)
        {
        }

        public WinBox(string content, string title, WinBoxBotton button)
            : this(content, title, 1, 1)
        {
        }

        public WinBox(string content, string title, btnStyleEnum style, int location, string OkContent, string CanclContent)
            : this(content, title, ImgTypeOf(style == btnStyleEnum.YESNO, 1), location, OkContent, CanclContent)
        {
        }
    }
}
