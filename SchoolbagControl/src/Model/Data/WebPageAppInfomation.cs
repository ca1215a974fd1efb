/*
 * An app product that is a web page, with its display width, height and address.
 */
using SchoolbagControl.Common;


namespace SchoolbagControl.Model.Data
{
    public class WebPageAppInfomation : AppProduct
    {
        public double Width { get; set; }

        public double Hight { get; set; }

        public string Url { get; set; }
    }
}
