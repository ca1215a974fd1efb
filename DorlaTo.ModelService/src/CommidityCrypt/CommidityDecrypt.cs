/*
 * Decrypts commodity content into temp folders: either every file in a book's page directory, or a
 * single entity file. Each call builds a SignInfo from the current global user and passes it to
 * CryptoService.Decrypt2. Each public method has two overloads: one takes an explicit overwrite
 * flag, and the other uses the flag read from app settings. When overwrite is false, an existing
 * target file is reused instead of being decrypted again.
 */
using System;
using DorlaTo.Common.Crypto;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Common.ICore;
using DorlaTo.Common.Global;
using System.IO;
using System.ComponentModel;
using DorlaTo.Platform.Util;
using System.Configuration;
using DorlaTo.Platform.Core.App;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace DorlaTo.ModelService.CommidityCrypt
{
	public class CommidityDecrypt
	{
		/// <summary>
		/// Overwrite flag used by the overloads that take none; it is set once in the constructor.
		/// </summary>
		private bool comidityDecryptOverwirte = false;

		public CommidityDecrypt()
		{
			// Throws if the appSettings key is missing or its value is not a valid boolean string.
			comidityDecryptOverwirte = Convert.ToBoolean(ConfigurationManager.AppSettings["comidityDecryptOverwirte"].ToString());
		}

		public string DecryptBookPages(BookModel model, BackgroundWorker bgworder, DoWorkEventArgs e)
		{
			return DecryptBookPages(model, comidityDecryptOverwirte, bgworder, e);
		}

		public string DecryptBookPages(BookModel model, bool overwirte, BackgroundWorker bgworder, DoWorkEventArgs e)
		{
			int tick = Environment.TickCount;

			DirectoryService drs = new DirectoryService();
			string folder = model.GetBookPageDir();
			string tempfolder = drs.GetCommidityPageTempPath(model);
                string[] files = Directory.GetFiles(folder);
                CryptoService crpt = new CryptoService();
                // One SignInfo is reused for every page; only ResName and ResPlatformID change per
                // file.
                SignInfo siginfo = new SignInfo();
                siginfo.OrgPlatformID = GlobalVariant.Instance.User.org_id;
                siginfo.OrgName = GlobalVariant.Instance.User.org_name;
                siginfo.Tag = "http://publisher.example/";
                siginfo.ResMainTyp = "bookPage";
                siginfo.ResVersion = "0";
                siginfo.UserAccount = GlobalVariant.Instance.User.account;
                siginfo.UserPlatformID = GlobalVariant.Instance.User.id;
                foreach (string item in files)
                {
                    string home = Path.Combine(tempfolder, Path.GetFileName(item));

                    // Pages already present in the temp folder are skipped unless overwrite is
                    // set.
                    if (!overwirte && File.Exists(home)) { continue; }

                    siginfo.ResName = item;
                    siginfo.ResPlatformID = Guid.NewGuid().ToString();
                    crpt.Decrypt2(item, home, new ISignInfo[] { siginfo });
                    // Pumps the UI message loop between files so a long run does not freeze the
                    // window.
                    Application.DoEvents();
                    if (bgworder != null)
                    {
                        // Cancellation is checked only after a file finishes, so a file is never
                        // left half-written by this loop.
                        if (bgworder.CancellationPending)
                        {
                            if (e != null) e.Cancel = true;
                            break;
                        }
                    }
                }

            TimeStatistic.DumpTimeSpan(tick, 9, "解密", null);

            // The folder is returned even after cancellation, so it may hold only some of the
            // pages.
            return tempfolder;
		}

		public string DecryptExcresourceEntity(BookModel model)
		{
			return DecryptExcresourceEntity(model, comidityDecryptOverwirte);
		}

		public string DecryptExcresourceEntity(BookModel model, bool overwirte)
		{
			DirectoryService drs = new DirectoryService();
			string filename = model.GetEntityFileName();
			string filehome = Path.GetFileName(filename);
			string fullname = Path.Combine(drs.GetCommidityEntityTempPath(model), filehome);
			// Returns the existing decrypted file without calling the crypto service again.
			if (!overwirte && File.Exists(fullname)) return fullname;

			CryptoService crpt = new CryptoService();
			SignInfo siginfo = new SignInfo();
			siginfo.OrgPlatformID = GlobalVariant.Instance.User.org_id;
			siginfo.OrgName = GlobalVariant.Instance.User.org_name;
			siginfo.ResName = Path.GetFileName(filehome);
			siginfo.ResPlatformID = Guid.NewGuid().ToString();
			siginfo.ResVersion = "3.0.0.0";
			siginfo.UserAccount = GlobalVariant.Instance.User.account;
			siginfo.UserPlatformID = GlobalVariant.Instance.User.id;
			siginfo.Tag = "http://publisher.example/";
			siginfo.ResMainTyp = "entity";
			crpt.Decrypt2(filename, fullname, new ISignInfo[] { siginfo });
			return fullname;
		}
	}
}
