/*
 * Uploads local files to an S3-compatible bucket, with endpoint, credentials and bucket read once
 * from the configuration file into static fields. Each instance builds one AmazonS3Client against
 * the configured domain and offers a blocking PUT, a non-blocking PUT whose completion raises
 * UpLoadFileCompleted, and a blocking multipart upload in 5 MB parts. Each public method returns a
 * dictionary whose "result" is a bool and whose "msg" is either the address prefix plus key or an
 * exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Amazon.S3;
using Amazon.S3.Model;

namespace CloudApplication
{
    public class CloudUpload
    {
        /// <summary>
        /// These initializers run on first use of the type, so a missing or broken configuration
        /// file fails here rather than at upload time; a missing key yields null.
        /// </summary>
        public static string accessKeyId = ConfigurationHelper.getPropertyValue("fileAppKey");           //应用AK
        public static string accessKeySecret = ConfigurationHelper.getPropertyValue("fileAppSecret");    //应用SK
        public static string bucketName = ConfigurationHelper.getPropertyValue("bucket");                //存储桶名
        public static string OOS_DOMAIN = ConfigurationHelper.getPropertyValue("domain");                //云服务器地址
        /// <summary>
        /// Joined directly to the object key to form the returned address, with no separator added
        /// between them.
        /// </summary>
        public static string OOS_ERSS = ConfigurationHelper.getPropertyValue("erssurl");                 //根据区域选择endpoint，看客户用自己用的是什么区域
        /// <summary>
        /// An empty value gives 0; a missing key gives null, which Convert.ToInt32 also turns into
        /// 0; non-numeric text throws during type initialization.
        /// </summary>
        public static int timeout = ConfigurationHelper.getPropertyValue("timeout") == "" ? 0 : Convert.ToInt32(ConfigurationHelper.getPropertyValue("timeout"));         //超时时间

        public AmazonS3Client client;
        private AmazonS3Config config;
        /// <summary>
        /// 委托事件主要讲此类的执行方法和目标对象中的引发该事件的处理程序进行关联
        /// 当事件发生时，目标对象中的处理程序会被调用。
        /// </summary>
        public event UploadFileCompletedEventHandler UpLoadFileCompleted;
        /// <summary>
        /// Overwritten by every putObject call, so it holds only the latest response and is shared
        /// by concurrent calls on one instance.
        /// </summary>
        PutObjectResponse response;
        /// <summary>
        /// Holds only the most recent putObjectAsy handle; starting another upload replaces it.
        /// </summary>
        IAsyncResult asyncResult;

        /// <summary>
        /// 开启测试客户端
        /// 用户验证用户资格
        /// </summary>
        public CloudUpload()
        {
            config = new AmazonS3Config();
            config.ServiceURL = OOS_DOMAIN;
            client = new AmazonS3Client(accessKeyId, accessKeySecret, config);
        }
        #region 文件对象上传
        /// <summary>
        /// 文件对象上传
        /// 
        /// 此操作将文件作为对象添加到指定存储桶中。
        /// </summary>
        /// <param name="filekey">文件名或委托名</param>
        /// <param name="filepath">本地文件的路径</param>
        /// <returns></returns>
        public Dictionary<string,Object> putObject(string filekey, string filepath)
        {
            Dictionary<string, Object> map = new Dictionary<string, Object>();
            try
            {
                PutObjectRequest request = new PutObjectRequest()
                {
                    BucketName = bucketName,
                    Key = filekey,
                    FilePath = filepath
                };
                // Blocks until the upload ends; only AmazonS3Exception becomes a false result, any
                // other exception reaches the caller.
                response = client.PutObject(request);
                map.Add("result", true);
                map.Add("msg", OOS_ERSS+request.Key);
            }
            catch (AmazonS3Exception e)
            {
                map.Add("result", false);
                map.Add("msg", e.Message);
            }
            return map;
        }

        /// <summary>
        /// 文件对象异步上传
        /// 
        /// 此操作将文件作为对象添加到指定存储桶中。
        /// </summary>
        /// <param name="filekey">文件名或委托名</param>
        /// <param name="filepath">本地文件的路径</param>
        /// <returns></returns>
        public Dictionary<string, Object> putObjectAsy(string filekey, string filepath)
        {
            Dictionary<string, Object> map = new Dictionary<string, Object>();
            try
            {
                PutObjectRequest request = new PutObjectRequest()
                {
                    BucketName = bucketName,
                    Key = filekey,
                    FilePath = filepath
                };

                AmazonStates state = new AmazonStates()        //状态类绑定存储空间客户端,用于发送http请求传输文件
                {
                    Client = client,
                    FileName = OOS_ERSS + request.Key
                };
                // BeginPutObject returns at once, so the true result below means only that the
                // upload started; the outcome arrives later in UpdateFileCompeletedCallback with
                // state as AsyncState.
                asyncResult = client.BeginPutObject(request, new AsyncCallback(UpdateFileCompeletedCallback), state);      //异步执行开始上传文件
                map.Add("result", true);
                map.Add("msg", OOS_ERSS + request.Key);
                return map;
            }
            catch (AmazonS3Exception e)
            {
                map.Add("result", false);
                map.Add("msg", e.Message);
                return map;
            }
        }

        /// <summary>
        /// 异步文件上传成功回调
        /// </summary>
        /// <param name="ar"></param>
        protected virtual void UpdateFileCompeletedCallback(IAsyncResult ar)
        {
            try
            {
                AmazonStates state = (AmazonStates)ar.AsyncState;
                // EndPutObject rethrows any failure of the upload; an AmazonS3Exception is
                // swallowed below, so the event is not raised and the failure is reported nowhere.
                PutObjectResponse response = state.Client.EndPutObject(ar);
                // Copying the delegate first keeps a subscriber that unsubscribes between the null
                // check and the call from causing a NullReferenceException.
                UploadFileCompletedEventHandler handler = UpLoadFileCompleted;
                if (handler != null)
                {
                    // Handlers get the AmazonStates object as sender, whose FileName is the
                    // address, and null event args.
                    handler(state, null);       //成功执行
                }
            }
            catch (AmazonS3Exception )
            {
            }
        }
        #endregion

        #region 分块上传
        /// <summary>
        /// 分块上传
        /// 
        /// 分块上传（Multipart Upload）允许您在功能场景下分块上传对象。
        /// 分块上传到对象存储桶后，将执行合并操作，以形成原始文件。
        /// 分块上传通常在您希望基于网络条件上传大型对象或上传对象的特定部分时使用。
        /// 
        /// 利用分块上传可完成以下操作：
        /// 
        /// 支持大文件上传。通常当文件比特别大（例如 MB 到 GB）时使用分块上传。如果使用 PUT 操作上传比特别大的文件，则错误发生的可能性将提高，并且任何此类故障都会导致必须重新从头开始上传。
        /// 通过分块上传，您可以在上传对象时提高吞吐量。可并行上传多个对象的分块，并独立重新处理任何可能失败的组件。
        /// 支持网络错误的快速恢复功能。与 PUT 操作相比，通过分块上传，当网络错误导致一个分块失败时，您只需重新上传失败分块，而不是整个对象。
        /// 一旦上传了某个分块，您便可以在处理期间暂停，然后在分块上传完成之前的任何时候恢复上传。对于分块上传，上传过程中不存在生命周期限制。
        /// </summary>
        /// <param name="filekey">文件名或委托名</param>
        /// <param name="filepath">本地文件的路径</param>
        /// <returns></returns>
        public Dictionary<string, Object> MultipartUpload(string filekey, string filepath)
        {
            Dictionary<string, Object> map = new Dictionary<string, Object>();
            List<UploadPartResponse> uploadResponses = new List<UploadPartResponse>();
            //initiate  
            InitiateMultipartUploadRequest initRequest = new InitiateMultipartUploadRequest()
            {
                BucketName = bucketName,
                Key = filekey
            };
            // Initiation sits outside the try, so if it fails there is no upload id to abort and
            // the exception goes straight to the caller.
            InitiateMultipartUploadResponse initResponse = client.InitiateMultipartUpload(initRequest);

            //getPartSize  
            long contentLength = new FileInfo(filepath).Length;
            // 5 * 2^20 = 5,242,880 bytes per part.
            long partSize = 5 * (long)Math.Pow(2, 20); // 5 MB
            try
            {
                //upload  
                long filePosition = 0;
                // Part numbers start at 1 and rise with the offset: a 12 MB file gives parts 1, 2,
                // 3 at offsets 0, 5 MB and 10 MB; a zero-length file uploads no parts.
                for (int i = 1; filePosition < contentLength; i++)
                {
                    UploadPartRequest uploadRequest = new UploadPartRequest()  
                    {  
                        BucketName = bucketName,  //桶名称
                        Key = filekey,    //文件Key
                        UploadId = initResponse.UploadId,    //上传任务Id
                        PartNumber = i,         //块号，从1-10,000
                        PartSize = partSize,        //每块的大小
                        FilePosition = filePosition,        //当前已经上传的长度
                        FilePath = filepath     //文件名
                    };
                    // Responses stay in ascending part order, and their part numbers and ETags are
                    // what completion uses to assemble the object.
                    uploadResponses.Add(client.UploadPart(uploadRequest));     //逐块上传，并将每块放入列表uploadResponses中，为完成上传做准备。
                    filePosition += partSize;  
                }


                //merge  
                CompleteMultipartUploadRequest completeRequest = new CompleteMultipartUploadRequest()  
                {  
                    BucketName = bucketName,          //桶名称
                    Key = filekey,                      //文件Key
                    UploadId = initResponse.UploadId    //上传任务Id
                };
                completeRequest.AddPartETags(uploadResponses);      //组合所有块
                CompleteMultipartUploadResponse completeUploadResponse = client.CompleteMultipartUpload(completeRequest);//完成上传  

                map.Add("result", true);
                map.Add("msg", OOS_ERSS + initRequest.Key);
            }
            catch (Exception exception)
            {
                //abort on exception  
                AbortMultipartUploadRequest abortMultipartUploadRequest = new AbortMultipartUploadRequest()  
                {  
                    BucketName = bucketName,
                    Key = filekey,
                    UploadId = initResponse.UploadId
                };
                // Any failure after initiation, including in completion, aborts the upload id so
                // stored parts are discarded; if the abort itself throws, no result map is
                // returned.
                client.AbortMultipartUpload(abortMultipartUploadRequest);  //停止上传
                map.Add("result", false);
                map.Add("msg", exception.Message);
            }
            return map;
        }

        #endregion
    }
}
