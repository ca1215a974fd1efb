/*
 * Uploads local files to an S3 bucket through the AWS SDK client, using an endpoint, credentials
 * and bucket name that the constructor reads from appSettings and passes through Decrypt. Three
 * upload paths share that one client and bucket. PutObject sends the file in a single blocking
 * request. MultipartUpload sends it in 512 KB parts, raises progress events and aborts on failure.
 * BeginPutObject starts an asynchronous put whose outcome arrives through the
 * BeginPutObjectCompeleted event. Each path reports a dictionary whose Success key holds a bool
 * and whose Message key holds either amazonUrl plus the key or the exception message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using Amazon.S3;
using Amazon.S3.Model;
using System.Configuration;

namespace SchoolBag.Common
{
    /// <summary>
    /// 處理S3物件存取類別，不推薦上傳檔案使用此方法，若檔案很大會卡住，此類別提供是讓檔案上傳可不經過Web WorkSpace直接與S3溝通
    /// </summary>
    public class S3Uploader
    {
        /// <summary>
        /// s3Config屬性
        /// </summary>
        private AmazonS3Config s3Config;

        /// <summary>
        /// S3Client物件
        /// </summary>
        private AmazonS3Client client;

        /// <summary>
        /// Amazon S3服務的Bucket名稱
        /// </summary>
        private string bucketName;

        /// <summary>
        /// Amazon S3物件的URL字串
        /// </summary>
        private string amazonUrl;

        /// <summary>
        /// 建構式，必須先在Config指定Amazon ServiceURL、AccessKey、SecretKey，與要連結的Bucket
        /// </summary>
        public S3Uploader()
        {
            // The first four settings go through Decrypt, which reads str.Length, so a missing key
            // among them makes the constructor throw.
            var _ServiceURL = ConfigurationManager.AppSettings["OOS_ServiceURL"];
            var _AccessKey = ConfigurationManager.AppSettings["OOS_AccessKey"];
            var _SecretKey = ConfigurationManager.AppSettings["OOS_SecretKey"];
            var _BucketName = ConfigurationManager.AppSettings["OOS_BucketName"];
            var _AmazonUrl = ConfigurationManager.AppSettings["OOS_AmazonUrl"];

            //設定OOS Config
            s3Config = new AmazonS3Config();
            s3Config.ServiceURL = Decrypt(_ServiceURL);
            client = new AmazonS3Client(Decrypt(_AccessKey), Decrypt(_SecretKey), s3Config);
            bucketName = Decrypt(_BucketName);
            // Unlike the other settings, the URL prefix is stored exactly as read, without
            // Decrypt. It is later joined to the key with no separator inserted between them.
            amazonUrl = _AmazonUrl;
        }

        /// <summary>
        /// 加密方法
        /// </summary>
        /// <param name="str">明文</param>
        /// <returns>加密後字串</returns>
        public static string Encrypt(string str)
        {
            // Shifts the character code up by 3 at indexes 0, 3, 6 and so on and copies the other
            // characters, so "abcdef" becomes "dbcgef". The output keeps the input's length, and
            // Decrypt reverses it.
            string encryStr = "";
            for (int i = 0; i < str.Length; i++)
            {
                if (i % 3 == 0)
                    encryStr = encryStr + (char)(str[i] + 3);
                else
                    encryStr = encryStr + (str[i]);
            }
            return encryStr;
        }

        /// <summary>
        /// 解碼方法
        /// </summary>
        /// <param name="str">加密字串</param>
        /// <returns>明文</returns>
        public static string Decrypt(string str)
        {
            // Mirror of Encrypt: it subtracts 3 at the same indexes, so "dbcgef" returns to
            // "abcdef". Null input throws, and an empty string returns empty.
            string desStr = "";
            for (int i = 0; i < str.Length; i++)
            {
                if (i % 3 == 0)
                    desStr = desStr + (char)(str[i] - 3);
                else
                    desStr = desStr + (str[i]);
            }
            return desStr;
        }
        
        /// <summary>
        /// 上傳單一檔案方法
        /// </summary>
        /// <param name="key">指向檔案的路徑名稱，例如 /file/files/file1.txt，表示file目錄底下files目錄的file1.txt檔案</param>
        /// <param name="filePath">本地檔案路徑</param>
        /// <returns>上傳結果，若成功則會回傳True及檔案的位置，錯誤則是傳回False及錯誤訊息</returns>
        public Dictionary<string, object> PutObject(string key, string filePath)
        {
            Dictionary<string, object> _result = new Dictionary<string,object>();

            try
            {
                // The SDK reads the file from filePath itself and sends it in one request, so the
                // call blocks until the whole file is transferred.
                PutObjectRequest request = new PutObjectRequest();
                request.BucketName = bucketName;
                request.Key = key;
                request.FilePath = filePath;
                PutObjectResponse response = client.PutObject(request);
                
                // On success, Message is built from amazonUrl and the request key, not from
                // anything in the response.
                _result.Add("Success", true);
                _result.Add("Message", this.amazonUrl + request.Key);
            }
            catch (AmazonS3Exception herror)
            {
                // Both catch blocks give the same shape, so callers get Success false and the
                // message instead of an exception.
                _result.Add("Success", false);
                _result.Add("Message", herror.Message);
            }
            catch (Exception error)
            {
                _result.Add("Success", false);
                _result.Add("Message", error.Message);
            }
            
            return _result;
        }

        /// <summary>
        /// 回報上傳進度
        /// </summary>
        public event Action<int> MultipartUploadProgressChanged;

        /// <summary>
        /// 上傳單一檔案方法，此方法以Multipart分段上傳實現，大檔案可用此方法
        /// </summary>
        /// <param name="key">指向檔案的路徑名稱，例如 /file/files/file1.txt，表示file目錄底下files目錄的file1.txt檔案</param>
        /// <param name="filePath">本地檔案路徑</param>
        /// <returns>上傳結果，若成功則會回傳True及檔案的位置，錯誤則是傳回False及錯誤訊息</returns>
        public Dictionary<string, object> MultipartUpload(string key, string filePath)
        {
            // Initiation is tried on its own: if it fails there is no UploadId to abort, so the
            // error is returned at once.
            InitiateMultipartUploadRequest initRequest = new InitiateMultipartUploadRequest();
            initRequest.BucketName = bucketName;
            initRequest.Key = key;

            InitiateMultipartUploadResponse response;
            try
            {
                response = client.InitiateMultipartUpload(initRequest);
            }
            catch (Exception error)
            {
                return new Dictionary<string, object> { { "Success", false }, { "Message", error.Message } };
            }

            Dictionary<string, object> _result = new Dictionary<string, object>();

            try
            {
                //取得檔案長度
                long fileSize = new FileInfo(filePath).Length;
                //將檔案長度分割為512KB為單位
                long partSize = 512 * (long)Math.Pow(2, 10);
                List<UploadPartResponse> uploadResponse = new List<UploadPartResponse>();
                // Parts are numbered from 1 and advance 524288 bytes (512 × 2^10) each. A
                // 1,200,000-byte file gives parts at positions 0, 524288 and 1048576, the last
                // holding only 151424 bytes. An empty file runs no iterations, so completion is
                // sent with no part ETags.
                for (long i = 1, filePosition = 0; filePosition < fileSize; i++, filePosition += partSize)
                {
                    UploadPartRequest uploadRequest = new UploadPartRequest
                    {
                        BucketName = bucketName,
                        Key = key,
                        UploadId = response.UploadId,
                        PartNumber = (int)i,
                        PartSize = partSize,
                        FilePosition = filePosition,
                        FilePath = filePath
                    };
                    // Parts are uploaded one after another and each response is kept, because its
                    // ETag is needed for the completion request.
                    uploadResponse.Add(client.UploadPart(uploadRequest));

                    // Progress uses the start offset of the part just sent, so the 1,200,000-byte
                    // example reports 0, 43 and 87 before the final 100. The long quotient is
                    // turned into an int through its string form.
                    if (MultipartUploadProgressChanged != null)
                        MultipartUploadProgressChanged(int.Parse((filePosition * 100 / fileSize).ToString()));
                }

                if (MultipartUploadProgressChanged != null)
                    MultipartUploadProgressChanged(100);

                CompleteMultipartUploadRequest completeRequest = new CompleteMultipartUploadRequest
                {
                    BucketName = bucketName,
                    Key = key,
                    UploadId = response.UploadId
                };
                // Completion joins the parts by the ETags gathered above; until it succeeds, the
                // object does not appear under key.
                completeRequest.AddPartETags(uploadResponse);
                CompleteMultipartUploadResponse completeResponse = client.CompleteMultipartUpload(completeRequest);
                _result.Add("Success", true);
                _result.Add("Message", this.amazonUrl + initRequest.Key);
            }
            catch (Exception error)
            {
                // Any failure after initiation aborts the upload so stored parts are discarded.
                // Errors from the abort itself are swallowed, so the original message is the one
                // reported.
                try
                {
                    AbortMultipartUploadRequest abortRequest = new AbortMultipartUploadRequest();
                    abortRequest.BucketName = bucketName;
                    abortRequest.Key = key;
                    abortRequest.UploadId = response.UploadId;
                    client.AbortMultipartUpload(abortRequest);
                }
                catch { }

                _result.Add("Success", false);
                _result.Add("Message", error.Message);
            }

            return _result;
        }

        /// <summary>
        /// 開始上傳檔案後，若完成該動作後觸發的事件
        /// </summary>
        public event Action<Dictionary<string, object>> BeginPutObjectCompeleted;

        /// <summary>
        /// 上傳單一檔案方法，此方法為非同步執行，因此提供了可在上傳檔案後使用事件回傳的方法，此方法不是很穩定，小型檔案建議使用
        /// </summary>
        /// <param name="key">指向檔案的路徑名稱，例如 /file/files/file1.txt，表示file目錄底下files目錄的file1.txt檔案</param>
        /// <param name="filePath">本地檔案路徑</param>
        public void BeginPutObject(string key, string filePath)
        {
            // Returns right away; the upload's outcome is delivered only through
            // BeginPutObjectCompeleted.
            IAsyncResult result = null;

            //OOS接取檔案
            PutObjectRequest request = new PutObjectRequest();
            request.BucketName = bucketName;
            request.Key = key;
            request.FilePath = filePath;

            await_result(request, ref result);
        }

        /// <summary>
        /// 開始非同步上傳，完成後觸發BeginPutObjectCompeleted事件
        /// </summary>
        /// <param name="request"></param>
        /// <param name="result"></param>
        private void await_result(PutObjectRequest request, ref IAsyncResult result)
        {
            // The IAsyncResult is written back through ref. The state argument is evaluated before
            // that assignment, so it is null when called from BeginPutObject.
            result = client.BeginPutObject(request, new AsyncCallback((_iar) =>
            {
                var _result = new Dictionary<string, object>();

                try
                {
                    //下面是接取結束後所要執行的動作
                    PutObjectResponse response = client.EndPutObject(_iar);

                    _result.Add("Success", true);
                    _result.Add("Message", this.amazonUrl + request.Key);
                }
                catch (AmazonS3Exception herror)
                {
                    _result.Add("Success", false);
                    _result.Add("Message", herror.Message);
                }
                catch (Exception error)
                {
                    _result.Add("Success", false);
                    _result.Add("Message", error.Message);
                }
                finally
                {
                    // Raised in finally so subscribers get a result whether EndPutObject succeeded
                    // or threw; handlers run on the thread that runs the SDK callback.
                    if (BeginPutObjectCompeleted != null)
                        BeginPutObjectCompeleted(_result);
                }
            }), result);
        }
    }
}
