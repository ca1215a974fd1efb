/*
 * Mutable holder grouping what one part upload needs: client, bucket, object key, upload id, part
 * number, start offset and size in the file, an open FileStream, a list of PartETag and a
 * ManualResetEvent.
 */
using System.Collections.Generic;
using System.IO;
using Amazon.S3.Model;
using Amazon.S3;
using System.Threading;

namespace CloudApplication
{
    public class UploadPartThreadState
    {
        /// <summary>
        /// Setters store references, so states given the same event, stream or ETag list share one
        /// object and see each other's changes.
        /// </summary>
        private ManualResetEvent mre; ///==表示 控制线程的通信
        private AmazonS3Client client;
        private FileStream file;
        private string filekey;
        private string uploadid;
        private int partid;
        /// <summary>
        /// Offsets and sizes are long so positions past 2 GB fit.
        /// </summary>
        private long start;
        private long partsize;
        /// <summary>
        /// List&lt;T&gt; is not thread-safe, so states sharing one list across threads need outside
        /// locking when adding to it.
        /// </summary>
        private List<PartETag> eTags;
        private string bucketName;

        public ManualResetEvent Mre
        {
            get { return mre; }
            set { mre = value; }
        }
        public AmazonS3Client Client
        {
            get { return client; }
            set { client = value; }
        }
        public FileStream File
        {
            get { return file; }
            set { file = value; }
        }
        public string FileKey
        {
            get { return filekey; }
            set { filekey = value; }
        }
        public string Uploadid
        {
            get { return uploadid; }
            set { uploadid = value; }
        }
        public int Partid
        {
            get { return partid; }
            set { partid = value; }
        }
        public long Start
        {
            get { return start; }
            set { start = value; }
        }
        public long Partsize
        {
            get { return partsize; }
            set { partsize = value; }
        }
        public List<PartETag> ETags
        {
            get { return eTags; }
            set { eTags = value; }
        }
        public string BucketName { get => bucketName; set => bucketName = value; }
    }
}
