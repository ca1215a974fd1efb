/*
 * Declares three void blackboard calls sharing one CompletedEvent: GetNewBBord and GetMoreBBord
 * take a BID and a row count, and DeleteBord takes the proxy's MsgRequest_DelBBord.
 */
using System;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 黑板分享 (BlackboardImpBeta).
    /// </summary>
    public interface IBlackboard
    {
        event EventHandler<CompleteEventArgs> CompletedEvent;

        void GetNewBBord(string BID, int Rows);

        void GetMoreBBord(string BID, int Rows);

        void DeleteBord(SBService.MsgRequest_DelBBord delReq);
    }
}
