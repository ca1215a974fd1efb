/*
 * Response shape for installed-app changes that reuses the RequestHeart2 envelope and places an
 * Installedapp, holding the proIds of removed and added apps, in body.content.
 */
using SchoolbagControl.Model.ServiceData.Base;
using SchoolbagControl.Model.Data;
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseInstalledapp : RequestHeart2
    {
        /// <summary>
        /// Relies on the base constructor having created body; from construction on, body.content
        /// holds the typed Installedapp rather than a plain ContentBase.
        /// </summary>
        public ResponseInstalledapp()
        {
            base.body.content = new ResponseInstalledapp.Installedapp();
        }

        public class Installedapp : ContentBase
        {
            /// <summary>
            /// 已删除的应用的proId集合
            /// </summary>
            public string[] deledProIds { get; set; }
            /// <summary>
            /// 已增加的应用的proId集合
            /// </summary>
            public string[] addedProIds { get; set; }
        }
    }
}
