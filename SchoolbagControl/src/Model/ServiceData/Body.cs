/*
 * Holds a response body's content, which is created along with the object.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class Body
    {
        public ContentBase content = new ContentBase();
    }
}
