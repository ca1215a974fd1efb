namespace SchoolbagControl.Common
{
    /// <summary>
    /// 版本信息: XML/VersionSaveNew.xml, read with XmlSerializer by ClientUpdate, which updates
    /// when the downloaded VersionID is greater than the local one.
    /// </summary>
    public class VersionSave
    {
        public int VersionID { get; set; }
    }
}
