/*
 * Holds one recorded session of user activity: the app, version and user, the time window, and the
 * actions in the order they were added. Each UserActionItem is one action with its key, time, id
 * and key-value details.
 */
using System;
using System.Collections.Generic;

namespace DorlaTo.Model
{
    /// <summary>一次使用中记录的用户行为</summary>
    public class UserUseDataModel
    {
        /// <summary>
        /// Each new record gets a fresh GUID string as Id, the local start time and an empty list,
        /// so AddUserAction works at once. EndRecordTime stays default until a caller sets it.
        /// </summary>
        public UserUseDataModel()
        {
            Id = Guid.NewGuid().ToString();
            StartRecordTime = DateTime.Now;
            UserActionList = new List<UserActionItem>();
        }

        public string AppName { get; set; }
        public string CurrentVersion { get; set; }
        public string UserId { get; set; }
        public string Id { get; set; }
        public DateTime StartRecordTime { get; set; }
        public DateTime EndRecordTime { get; set; }
        public List<UserActionItem> UserActionList { get; set; }

        public void AddUserAction(string key, string actTime, string actId, Dictionary<string, string> value)
        {
            UserActionList.Add(new UserActionItem { Key = key, ActTime = actTime, ActId = actId, Value = value });
        }
    }

    public class UserActionItem
    {
        public string ActId { get; set; }
        public string Key { get; set; }
        public string ActTime { get; set; }
        public Dictionary<string, string> Value { get; set; }
    }
}
