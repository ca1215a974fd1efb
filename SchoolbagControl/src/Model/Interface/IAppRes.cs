/*
 * Declares one void call taking a URL string and a lastID string, next to a CompletedEvent that
 * carries CompleteEventArgs.
 */
using System;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 应用资源 (AppResService).
    /// </summary>
    public interface IAppRes
    {
        event EventHandler<CompleteEventArgs> CompletedEvent;

        void GetMoreResource(string url, string lastID);
    }
}
