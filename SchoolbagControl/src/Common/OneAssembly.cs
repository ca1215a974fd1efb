/*
 * Plain data holder for three values: Addr, Size as a double, and Des.
 */
namespace SchoolbagControl.Common
{
    public class OneAssembly
    {
        public string Addr { get; set; }

        public double Size { get; set; }

        public string Des { get; set; }
    }
}
