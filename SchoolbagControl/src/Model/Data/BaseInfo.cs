/*
 * Plain data classes. BaseInfo carries an ID, name, file name, image URI and an integer download
 * state. UserClasses adds teacher and student lists, and BlackboardList wraps the list of
 * GetBlackboard entries.
 */
using System.Collections.Generic;
using SchoolbagControl.SBService;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 基本信息
    /// </summary>
    public class BaseInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string FileName { get; set; }

        public string ImgURI { get; set; }

        public int ImgDownloadState { get; set; }

    }

    /// <summary>
    /// 班级
    /// </summary>
    public class UserClasses : BaseInfo
    {
        /// <summary>
        /// Both lists start empty, so callers can add to them without a null check.
        /// </summary>
        public List<UserEntity> AllTeachers = new List<UserEntity>();
        public List<UserEntity> AllStudents = new List<UserEntity>();
    }

    /// <summary>
    /// 黑板报列表
    /// </summary>
    public class BlackboardList
    {
        /// <summary>
        /// No initializer here, so ShareList is null until it is assigned.
        /// </summary>
        System.Collections.Generic.List<GetBlackboard> shareListField;
        /// <remarks/>
        public System.Collections.Generic.List<GetBlackboard> ShareList
        {
            get
            {
                return this.shareListField;
            }
            set
            {
                this.shareListField = value;
            }
        }
    }
}
