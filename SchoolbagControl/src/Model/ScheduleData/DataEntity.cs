/*
 * Schedule holds a result string, an error message and a list of ScheduleData name/node pairs. Its
 * constructor makes the list empty rather than null.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.ScheduleData
{
    /// <summary>
    /// 时间表
    /// </summary>
    public class Schedule
    {
        public string result;
        public string errormsg;
        public List<ScheduleData> scheduleData;

        public Schedule()
        {
            scheduleData = new List<ScheduleData>();
        }
    }

    public class ScheduleData
    {
        public string Name { get; set; }
        public string Node { get; set; }
    }
}
