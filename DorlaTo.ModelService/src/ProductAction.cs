/*
 * Derives the local folder layout for a downloaded product from the current platform user and the
 * app_product assigned through the property. GetLocalId builds the combined id and writes it back
 * into Pro_id, which GetProductIDDir reads, so GetLocalId or another assignment of Pro_id must
 * come first. The unpack folder, cover image and download archive paths all sit under that product
 * folder.
 */
using System;
using System.IO;
using DorlaTo.Common.Global;
using DorlaTo.Model.Database;

namespace DorlaTo.ModelService
{
    public class ProductAction
    {
        app_product fj;
        public ProductAction()
        {
        }
        public app_product app_product
        {
            get { return fj; }
            set { fj = value; }
        }
        /// <summary>
        /// 用户文件夹
        /// </summary>
        public string UserDir
        {
            get
            {
                // Rebuilt on every read from the global ResPlatformUser id, so it follows a change
                // of user.
                string userdir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"user\" + GlobalVariant.Instance.ResPlatformUser.id + @"\");
                return userdir;
            }
        }
        /// <summary>
        /// 得到组合ID
        /// </summary>
        /// <returns></returns>
        public string GetLocalId()
        {

            // User 7 with org o1, space 3 and platform 9 gives 7_o1_3_9.
            string Pro_id = string.Format("{0}_{1}_{2}_{3}",
              GlobalVariant.Instance.ResPlatformUser.id,
                app_product.org_id,
                app_product.space_id,
                app_product.platform_id);
            app_product.Pro_id = Pro_id;
            return Pro_id;
        }
        /// <summary>
        /// 产品下载目录
        /// </summary>
        /// <returns></returns>
        public string GetProductIDDir()
        {
            string[] sproductids = app_product.Pro_id.Split('_');/*userid_org_id_id*/
            return Path.Combine(this.UserDir,
                "apps",
                app_product.org_id,
                app_product.space_id.ToString(),
                app_product.platform_id.ToString()
                );
        }
        /// <summary>
        /// 产品解压目录
        /// </summary>
        /// <returns></returns>
        public string GetProductDir()
        {
            string productdir = Path.Combine(GetProductIDDir(), "app");
            return productdir;
        }
        /// <summary>
        /// 封面路径
        /// </summary>
        public string ConverFullFileName
        {
            get
            {
                return Path.Combine(this.GetProductIDDir(), "cover.png");
            }
        }
        /// <summary>
        /// 下载路径
        /// </summary>
        public string DownloadFileName
        {
            get
            {
                return Path.Combine(this.GetProductIDDir(), "file.zip");
            }
        }
    }
}
