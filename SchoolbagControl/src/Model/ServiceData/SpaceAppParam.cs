/*
 * Request parameters that add the target space's ID to Headers.Paramters.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class SpaceAppParam : Headers.Paramters
    {
        public string spaceID { get; set; }
    }
}
