/*
 * Routes HTTP requests through to SchoolBag.Core.Encryption and adds a file download bounded by a
 * timeout in seconds. DownloadFile runs the WebClient download through a delegate's asynchronous
 * invocation and waits on its handle. It then takes back any exception the download returned and
 * rethrows it on the caller's thread.
 */
using System;
using System.Net;
using System.IO;

namespace SchoolBag.Common
{
    public class Net
    {
        public static string GetResponse(string url,int timeOut = 10)
        {
            return SchoolBag.Core.Encryption.GetResponse(url,timeOut);
        }

        public static string GetResponseEncryption(string method, string userID, string args, int timeOut = 10)
        {
            return SchoolBag.Core.Encryption.GetResponseEncryption(method, userID, args, timeOut);
        }

        public static string GetResponse(string url, string json, int timeOut = 10)
        {
            return SchoolBag.Core.Encryption.GetResponse(url,json, timeOut);
        }

        public static string GetResponseEncryption(string url, string json, int timeOut = 10)
        {
            return SchoolBag.Core.Encryption.GetResponseEncryption(url, json, timeOut);
        }

        public static void DownloadFile(Uri address, string fileName, int timeOut = 10)
        {
            // The delegate returns its exception instead of throwing, so EndInvoke delivers it as
            // a value. It also creates the target folder first, so the download has somewhere to
            // write.
            Func<Exception> doDownload = new Func<Exception>(delegate
                {
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                        WebClient objWebClient = new WebClient();
                        objWebClient.DownloadFile(address, fileName);
                        return null;
                    }
                    catch (Exception ex)
                    {
                        return ex;
                    }
                });
            IAsyncResult iar = doDownload.BeginInvoke(null, null);
            // The clamp is applied after the download has started, but before the wait. A timeOut
            // of 0 or less becomes a 1-second wait, and 10 becomes 10000 ms.
            if (timeOut < 1) timeOut = 1;

            if (!iar.AsyncWaitHandle.WaitOne(1000 * timeOut, false))
            {
                // On timeout the background download is not cancelled and may still finish writing
                // the file.
                throw new Exception("下载超时！");
            }

            Exception exception = doDownload.EndInvoke(iar);
            if (exception != null) throw exception;
        }

    }
}
