/*
 * Declares three void calls, each with its own completion event: GetHomeWork by homeworkID,
 * DeleteHwl with the proxy's MsgRequest_DelHomeWork, and SendHwk with every field, StartTime and
 * EndTime included, passed as a string.
 */
using System;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 家庭作业 (HomeWorkServiceBeta).
    /// </summary>
    public interface IHomeWork
    {
        event EventHandler<CompleteEventArgs> GetCompletedEvent;
        event EventHandler<CompleteEventArgs> DelCompletedEvent;
        event EventHandler<CompleteEventArgs> SendCompletedEvent;

        void GetHomeWork(string homeworkID);

        void DeleteHwl(SBService.MsgRequest_DelHomeWork delReq);

        void SendHwk(string Recevice, string Title, string Content, string FileID, string FileName, string StartTime, string EndTime);
    }
}
