/*
 * Plain data holders for homework: a homework, its copies handed to students, each student's
 * completion with attachments, the class and subject ranges, per-class statistics, and the upload
 * and download locations of attachments. They hold no logic; they are linked only by shared id
 * strings. homeworkId ties HomeWork to its distributions, completions, course rows and statistics,
 * and distributeId ties a distribution to its completion and to a class member's status row.
 */
using System.Collections.Generic;

namespace DorlaTo.Model.ServerModel
{
    /// <summary>作业</summary>
    public class HomeWork
    {
        public string homeworkId { get; set; }
        public string title { get; set; }
        /// <summary>
        /// The deadline is kept as a string and never parsed here, so its format is whatever the
        /// producer supplies.
        /// </summary>
        public string deadLine { get; set; }
        public string memo { get; set; }
        public string owner { get; set; }
        public string ownerId { get; set; }
        /// <summary>状态：保存或发布</summary>
        public string sState { get; set; }
        public string subject { get; set; }
        public string subjectId { get; set; }
        /// <summary>目标班级，以 ; 分隔</summary>
        public string targetClasses { get; set; }
        /// <summary>
        /// Nothing here checks that these ids line up one by one with the names in targetClasses.
        /// </summary>
        public string targetClassIds { get; set; }
    }

    /// <summary>作业附件</summary>
    public class HomeWorkDisAtt
    {
        public string filename { get; set; }
        public string title { get; set; }
        public string relativeUrl { get; set; }
        /// <summary>
        /// The size is a string, not a number, so any arithmetic on it needs a parse first.
        /// </summary>
        public string size { get; set; }
    }

    /// <summary>分发给学生的作业</summary>
    public class HomeWorkDistribute
    {
        /// <summary>
        /// A completion and a class member's status row refer back to this distribution by the same
        /// id.
        /// </summary>
        public string distributeId { get; set; }
        public string homeworkId { get; set; }
        public string teacher { get; set; }
        public string teacherId { get; set; }
        public string title { get; set; }
        public string subject { get; set; }
        public string subjectId { get; set; }
        public string deadLine { get; set; }
        public string publishTime { get; set; }
        public string studentId { get; set; }
        public string student { get; set; }
        public string classId { get; set; }
        public string className { get; set; }
        /// <summary>
        /// This is free text; no set of allowed status values is defined in these classes.
        /// </summary>
        public string completeStatus { get; set; }
        public string memo { get; set; }
    }

    /// <summary>学生完成的作业</summary>
    public class HomeWorkComplete
    {
        public string completeId { get; set; }
        public string homeworkId { get; set; }
        /// <summary>
        /// This links the completion to the distribution it answers; homeworkId repeats the
        /// homework key so the homework can be found without the distribution.
        /// </summary>
        public string distributeId { get; set; }
        public string studentId { get; set; }
        public string student { get; set; }
        public string classId { get; set; }
        public string memo { get; set; }
        public string rank { get; set; }
        public string comment { get; set; }
        public string markStatus { get; set; }
        /// <summary>
        /// This stays null until assigned; no class here creates the list.
        /// </summary>
        public List<HomeWorkDisAtt> atts { get; set; }
    }

    /// <summary>作业区间：教师可布置作业的班级与学科</summary>
    public class Range
    {
        public string classId { get; set; }
        public string className { get; set; }
        public string subjectId { get; set; }
        public string subject { get; set; }
    }

    /// <summary>教师已分发的班级作业</summary>
    public class HomeWorkCourse
    {
        public string homeworkId { get; set; }
        public string title { get; set; }
        public string subject { get; set; }
        public string deadLine { get; set; }
        public string publishTime { get; set; }
        public string classId { get; set; }
        public string className { get; set; }
    }

    /// <summary>
    /// total is set apart from result, and nothing here keeps it equal to result.Count.
    /// </summary>
    public class HomeWorkCourseList
    {
        public List<HomeWorkCourse> result { get; set; }
        public int total { get; set; }
    }

    /// <summary>班级成员及其作业状态</summary>
    public class RelClassUser
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string classId { get; set; }
        public string distributeId { get; set; }
        /// <summary>
        /// This is the member's completion id, matching HomeWorkComplete.completeId.
        /// </summary>
        public string completeId { get; set; }
        public string completeStatus { get; set; }
        public string markStatus { get; set; }
    }

    /// <summary>学生提交的作业（批改用）</summary>
    public class CheckHomeWork
    {
        /// <summary>
        /// A homework paired with one student's completion, so a grader gets both in one object.
        /// </summary>
        public HomeWork homework { get; set; }
        public HomeWorkComplete complete { get; set; }
    }

    /// <summary>
    /// A wrapper whose only member is the list under result.
    /// </summary>
    public class HomeWorkCompleteColection
    {
        public List<HomeWorkComplete> result { get; set; }
    }

    /// <summary>班级作业统计</summary>
    public class HomeWorkStaClass
    {
        public string homeworkId { get; set; }
        public string classId { get; set; }
        public int total { get; set; }
        public int completed { get; set; }
        /// <summary>
        /// total, completed and marked are separate counts; nothing here keeps completed or marked
        /// at or below total.
        /// </summary>
        public int marked { get; set; }
    }

    /// <summary>
    /// A wrapper whose only member is the list under result.
    /// </summary>
    public class HomeWorkDistributeResultCollections
    {
        public List<HomeWorkDistribute> result { get; set; }
    }

    public class GetComHomeWorkInfoByUserResult
    {
        /// <summary>
        /// Unlike the other wrappers, result here holds a single homework, and its attachments sit
        /// beside it in atts.
        /// </summary>
        public HomeWork result { get; set; }
        public List<HomeWorkDisAtt> atts { get; set; }
    }

    /// <summary>可上传附件的存储位置</summary>
    public class att_UploadCollections
    {
        public List<att_UploadItem> result { get; set; }
    }

    /// <summary>
    /// Each entry pairs an upload address with a relative address.
    /// </summary>
    public class att_UploadItem
    {
        public string uploadUrl { get; set; }
        public string relativeUrl { get; set; }
    }

    /// <summary>附件下载地址</summary>
    public class att_DownCollections
    {
        public List<att_DownItem> result { get; set; }
    }

    /// <summary>
    /// One downloadable attachment, given by its id, file name and download address.
    /// </summary>
    public class att_DownItem
    {
        public string attID { get; set; }
        public string filename { get; set; }
        public string downUrl { get; set; }
    }
}
