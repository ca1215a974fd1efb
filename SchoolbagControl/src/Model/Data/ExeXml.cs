/*
 * Data holder with a single settable path string.
 */
namespace SchoolbagControl.Model.Data
{
    public class ExeXml
    {
        public string path { get; set; }
    }
}
