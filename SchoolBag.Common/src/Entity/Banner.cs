/*
 * Holds one banner's type, app id and image URL, plus the WPF brush that paints it.
 */
using System.Windows.Media;

namespace SchoolBag.Common.Entity
{
	public class Banner
	{
		public string bannertype { get; set; }

	    public string appid { get; set; }

	    public string bannerurl { get; set; }

	    public ImageBrush Background { get; set; }
	}
}
