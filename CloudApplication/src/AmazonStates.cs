/*
 * Plain holder passed as async state from putObjectAsy to its completion callback: the S3 client
 * that must end the call, and the object's address.
 */
using Amazon.S3;
using Amazon.S3.Model;

namespace CloudApplication
{
    public class AmazonStates
    {
        private AmazonS3Client client;                  //开启一个AmazonS3Client客户端
        private string fileName;                        //文件名

        public AmazonS3Client Client
        {
            get { return client; }
            set { client = value; }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }
}
