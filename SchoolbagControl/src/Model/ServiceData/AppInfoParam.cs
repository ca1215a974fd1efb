/*
 * Request parameters that add a proId to the inherited Paramters fields.
 */
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    ///  推荐应用
    /// </summary>
    public class AppInfoParam : SchoolbagControl.Model.ServiceData.Headers.Paramters
    {
        public string proId { set; get; }
    }
}
