/*
 * Plain data holders: PersonType carries a user's id, name and UserType value, and Blackboard
 * holds a title that its constructor sets and that stays writable afterwards.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Model.LocalDBData;

namespace SchoolbagControl.Model.Data
{
    public class PersonType
    {
        public PersonType()
        {

        }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public UserType PIdty { get; set; }
       
    }
}

namespace SchoolbagControl.Model.Data
{
    public class Blackboard
    {
        public Blackboard(string title)
        {
            Title = title;
        }
        public string Title { get; set; }
    }
}
