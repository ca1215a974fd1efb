/*
 * A registration response whose constructor puts an empty RegiestContent, derived from
 * ContentBase, into body.content.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseRegiest : RequestHeart
    {
        public ResponseRegiest()
        {
            body.content = new RegiestContent(); 
        }
        public class RegiestContent : ContentBase
        {
        }
    }
}
