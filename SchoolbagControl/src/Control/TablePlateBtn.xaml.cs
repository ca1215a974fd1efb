/*
 * Tab button for one space; a left click makes its space the current one and rebuilds the space
 * tabs and apps.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.Common;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// 空间标签按钮（TablePlate 中每个空间一个，Tag 为空间 ID）
    /// </summary>
    public partial class TablePlateBtn : UserControl
    {
        public TablePlateBtn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 切换到本按钮的空间：TablePlate.InitSpace 重建标签并重新加载该空间的应用
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Convert.ToString turns a null Tag into an empty string, so a button without a space,
            // or one for the space already current, does nothing.
            string spaceID = System.Convert.ToString(this.Tag);
            if (string.IsNullOrEmpty(spaceID) || spaceID == DataCacheHelper.SpaceID) return;
            DataCacheHelper.SpaceID = spaceID;
            TablePlate.InitSpace();
        }
    }
}
