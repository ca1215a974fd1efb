/*
 * WinForms helpers: a fixed-size message dialog, a grid column whose cells draw an icon before
 * their text, generated placeholder bitmaps, a cache of per-format icons drawn on first request,
 * and the enum and interface types used by the resource manager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DorlaTo.Common.Controls
{
    public enum MessageBoxDlgIcon
    {
        Information
    }

    /// <summary>提示对话框：标题、消息和按钮。</summary>
    public class MessageBoxDlg : Form
    {
        /// <summary>
        /// The Fill label is added before the bottom-docked panel, so the panel is docked first and
        /// the message takes the remaining area.
        /// </summary>
        readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };

        public MessageBoxDlg()
        {
            Size = new Size(360, 180);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Controls.Add(message);
            Controls.Add(buttons);
        }

        public void InitialData(string msg, string title, MessageBoxButtons button, MessageBoxDlgIcon icon)
        {
            Text = title;
            message.Text = msg;
            // Cleared first so calling InitialData again does not stack duplicate buttons.
            buttons.Controls.Clear();
            // 004 only asks for MessageBoxButtons.OK.
            buttons.Controls.Add(new Button { Text = "确定", DialogResult = DialogResult.OK });
        }
    }
}

namespace DorlaTo.Common.CustomDataGirdViewCell
{
    /// <summary>带图标的文字列</summary>
    public class DataGridViewTextBoxImage : DataGridViewColumn
    {
        /// <summary>
        /// Passes TextAndImageCell as the cell template, so each cell in the column is cloned from
        /// it.
        /// </summary>
        public DataGridViewTextBoxImage() : base(new TextAndImageCell())
        {
        }

        /// <summary>
        /// Fallback icon for cells whose own Image is null.
        /// </summary>
        public Image Image { get; set; }
    }

    /// <summary>文字前画一个图标的单元格</summary>
    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        public Image Image { get; set; }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The cell's image wins over the column's; a column of another type gives no fallback.
            var image = Image ?? (OwningColumn as DataGridViewTextBoxImage)?.Image;
            // Left padding of width + 4 moves the text past the icon, e.g. a 16-pixel icon gives
            // 20.
            if (image != null) cellStyle.Padding = new Padding(image.Width + 4, 0, 0, 0);
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            // Drawn after the base paint so the cell background does not cover it, 2 pixels in
            // from the left and vertically centered, e.g. cell height 22 and icon height 16 give a
            // y offset of 3.
            if (image != null)
                graphics.DrawImage(image, cellBounds.X + 2, cellBounds.Y + (cellBounds.Height - image.Height) / 2, image.Width, image.Height);
        }
    }
}

namespace DorlaTo.Common.Res
{
    /// <summary>资源管理器用的图片（画出来的简单图形）。</summary>
    public static class ImageResource
    {
        /// <summary>
        /// White bitmap with a 2-pixel border and centered text; the font size is h/8 but at least
        /// 6, e.g. 243 gives 30 and 16 gives 6.
        /// </summary>
        static Bitmap Make(int w, int h, Color color, string text)
        {
            var bmp = new Bitmap(w, h);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                using (var pen = new Pen(color, 2)) g.DrawRectangle(pen, 1, 1, w - 3, h - 3);
                using (var brush = new SolidBrush(color))
                using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(6, h / 8)))
                    g.DrawString(text, font, brush, new RectangleF(0, 0, w, h), new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
            }
            return bmp;
        }

        /// <summary>
        /// Each getter builds a new Bitmap on every access.
        /// </summary>
        public static Bitmap read_resourcemanager_netManager_netres_no { get { return Make(212, 243, Color.Gray, "没有网络资源"); } }
        public static Bitmap read_resourcemanager_netManager_ressearch_no { get { return Make(238, 212, Color.Gray, "没有找到资源"); } }
        public static Bitmap read_resourcemanager_netManager_preview { get { return Make(16, 16, Color.SteelBlue, "▶"); } }
        public static Bitmap read_resourcemanager_netManager_unpreview { get { return Make(16, 16, Color.LightGray, "×"); } }
    }

    /// <summary>按文件格式给出图标。</summary>
    public class ResImageHelper
    {
        static readonly ResImageHelper instance = new ResImageHelper();
        /// <summary>
        /// Case-insensitive keys, so "PNG" and "png" share one image.
        /// </summary>
        readonly Dictionary<string, Image> images = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

        public static ResImageHelper GetInstance()
        {
            return instance;
        }

        public Image GetImageByFormat(string format)
        {
            // Locked so concurrent first requests build and store one image per format.
            lock (images)
            {
                Image image;
                // format must not be null, because Dictionary rejects null keys.
                if (!images.TryGetValue(format, out image))
                {
                    var bmp = new Bitmap(32, 32);
                    using (var g = Graphics.FromImage(bmp))
                    using (var font = new Font(FontFamily.GenericSansSerif, 7))
                    {
                        g.Clear(Color.WhiteSmoke);
                        // Only the first four characters are drawn, e.g. "docx2" shows as "docx".
                        g.DrawString(format.Length > 4 ? format.Substring(0, 4) : format, font, Brushes.Black, 1, 10);
                    }
                    // Cached images are never removed; later calls return the same instance.
                    images[format] = image = bmp;
                }
                return image;
            }
        }
    }
}

namespace DorlaTo.Common.ResManager
{
    public enum ManagerType
    {
        PUBLIC,
        PRIVATE,
        OTHER
    }

    public enum NetworkType
    {
        NONE
    }

    /// <summary>网络资源列表</summary>
    public interface INetworkResourceManager
    {
    }
}
