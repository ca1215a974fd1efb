/*
 * Plain data holder for a homework record: an ID, the sender as a PersonType, and title, content,
 * attachment and dates, all held as strings.
 */
namespace SchoolbagControl.Model.Data
{
    public class UserHomeWorkInfo
    {
        public string WorkID { get; set; }
        public PersonType SendInfo { get; set; }
        public string SendTime { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public string AttachName { get; set; }
        public string AttachDesc { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }
}
