/*
 * Declares a void GetData and a void SetData, each with its own completion event; SetData takes a
 * List of ViewModel Course objects.
 */
using System;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 课程表 (ScheduleServiceBeta).
    /// </summary>
    public interface ISchedule
    {
        event EventHandler<CompleteEventArgs> GetDataCompletedEvent;
        event EventHandler<CompleteEventArgs> SetDataCompletedEvent;
        void GetData();
        void SetData(System.Collections.Generic.List<SchoolbagControl.ViewModel.Course> courSource);
    }
}
