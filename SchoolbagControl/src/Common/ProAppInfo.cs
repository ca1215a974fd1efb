/*
 * Bundles a store app's data with the web view that hosts it. The constructor copies the
 * AppProduct fields into a nested AppInfo, which extends AppProduct with an Image. It then loads
 * that image from the local file that CommonHelp maps the app ID to.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using SchoolbagControl.Common;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 课程应用WEB页面的 参数类
    /// </summary>
    public class ProAppInfo
    {
        /// <summary>
        /// Copies the field values into a new object instead of keeping app, so later reassignments
        /// of app's properties do not reach App.
        /// </summary>
        public ProAppInfo(AppProduct app, WebAppView webapp)
        {
            this.App = new AppInfo()
            {
                AppType = app.AppType,
                FileName = app.FileName,
                Height = app.Height,
                ID = app.ID,
                ImgURI = app.ImgURI,
                Name = app.Name,
                OrganiztionId = app.OrganiztionId,
                SpaceID = app.OrganiztionId,
                UserType = app.UserType,
                Version = app.Version,
                WebURL = app.WebURL,
                Width = app.Width
            };
            this.App.Image = GetImageSource(app.ID);
            this.WebApp = webapp;
        }

        /// <summary>
        /// 获取应用图片
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public ImageSource GetImageSource(string appID)
        {
            BitmapImage bitmap = new BitmapImage();
            try
            {
                string App_Image_Path = CommonHelp.GetAppImageByAppID(appID);

                // The file is read fully into memory and closed before the bitmap is built, so the
                // bitmap does not keep the image file open.
                FileStream stream = new FileStream(App_Image_Path, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(stream);
                FileInfo f = new FileInfo(App_Image_Path);

                byte[] imagebyte = br.ReadBytes((Int32)f.Length);
                br.Close();
                stream.Close();

                bitmap.BeginInit();
                bitmap.StreamSource = new MemoryStream(imagebyte);
                bitmap.EndInit();
            }
            catch
            {
            }
            // Any failure is swallowed. The caller still receives a BitmapImage, just without the
            // file's picture.
            return bitmap;
        }

        public AppInfo App { get; set; }
        public WebAppView WebApp { get; set; }
        /// <summary>
        /// Adds only Image to the fields inherited from AppProduct.
        /// </summary>
        public class AppInfo : AppProduct
        {
            public ImageSource Image { get; set; }
        }
    }
}
