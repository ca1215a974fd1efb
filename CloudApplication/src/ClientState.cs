/*
 * Plain mutable holder pairing an S3 client with a DateTime start value, both exposed through
 * read/write properties.
 */
using System;
using Amazon.S3;

namespace CloudApplication
{
    class ClientState
    {
         private AmazonS3Client client;
        private DateTime startTime;

        public AmazonS3Client Client
        {
            get { return client; }
            set { client = value; }
        }
        public DateTime Start
        {
            get { return startTime; }
            set { startTime = value; }
        }
    }
}
