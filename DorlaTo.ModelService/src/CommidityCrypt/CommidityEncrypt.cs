/*
 * Encrypts in place every file directly inside a folder, stamps each with signing data taken from
 * the logged-in user in GlobalVariant, and logs the time spent.
 */
using System;
using DorlaTo.Common.Crypto;
using DorlaTo.Common.Global;
using DorlaTo.Platform.Util;
using System.IO;

namespace DorlaTo.ModelService.CommidityCrypt
{
    public class CommidityEncrypt
    {
        
        /// <summary>
        /// 加密
        /// </summary>
        public void CryptDir(string dir)
        {

            // Start tick for the timing dump at the end; a missing folder returns before anything
            // is logged.
            var time = Environment.TickCount;

            if (!System.IO.Directory.Exists(dir))
                return;
            DirectoryService ds = new DirectoryService();
            var files = System.IO.Directory.GetFiles(dir);
            var CryptoService = new CryptoService();
            var signinfo = new SignInfo();
            signinfo.OrgPlatformID = GlobalVariant.Instance.User.org_id;
            signinfo.OrgName = GlobalVariant.Instance.User.org_name;
            signinfo.ResVersion = "0";
            signinfo.CryptoVersion = Common.ICore.CryptoVersion.General;
            signinfo.UserAccount = GlobalVariant.Instance.User.account;
            signinfo.UserPlatformID = GlobalVariant.Instance.User.id;
            signinfo.Tag = "http://publisher.example/";
            signinfo.ResMainTyp = "page";
            // Each file is renamed to a _tmp copy so that the encrypted output can take the
            // original path, and the copy is deleted afterwards. Only ResName and a fresh GUID for
            // ResPlatformID change per file; all other signinfo fields are shared.
            foreach (var item in files)
            {
                var tem = item + "_tmp";
                System.IO.File.Move(item, tem);
                signinfo.ResName = item;
                signinfo.ResPlatformID = Guid.NewGuid().ToString();
                CryptoService.Encrypt(tem, item, signinfo);
                File.Delete(tem);
            }
            TimeStatistic.DumpTimeSpan(time, 1, "加密书页");
        }
    }
}
