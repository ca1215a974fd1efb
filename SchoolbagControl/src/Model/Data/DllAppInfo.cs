/*
 * Describes an application shipped as a DLL, adding its name to the AppProduct data.
 */
namespace SchoolbagControl.Model.Data
{
    using System;

    /// <summary>
    /// DLL应用数据。
    /// </summary>
    public class DllAppInfo : AppProduct
    {
        public String DllFullName { set; get; }
    }
}
