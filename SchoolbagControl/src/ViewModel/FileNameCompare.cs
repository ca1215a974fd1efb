/*
 * Carries one integer, Num; no comparison is performed here.
 */
namespace SchoolbagControl.ViewModel
{
    public class FileNameCompare
    {
        public int Num { get; set; }
    }
}
