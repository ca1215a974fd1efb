/*
 * Event data pairing an untyped result with an exception, if any; both are set by the constructor
 * and stay writable.
 */
using System;

namespace SchoolbagControl.Model.Data
{
    public class CompleteEventArgs : EventArgs
    {
        public CompleteEventArgs(object result, Exception error)
        {
            this.Error = error;
            this.Result = result;
        }

        public object Result { get; set; }
        public Exception Error { get; set; }
    }
}
