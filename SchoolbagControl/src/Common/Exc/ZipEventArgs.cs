/*
 * Event data holding two counts and an ID; all three are set once in the constructor and are
 * read-only to other code.
 */
using System;

namespace SchoolbagControl.Common.Exc
{
    public class ZipEventArgs : EventArgs
    {
        public long Total { get; private set; }
        public long UnZipTotal { get; private set; }
        public string ID { get; private set; }
        public ZipEventArgs(long unZipTotal, long total, string id) {
            Total = total;
            UnZipTotal = unZipTotal;
            ID = id;
        }
    }
}
