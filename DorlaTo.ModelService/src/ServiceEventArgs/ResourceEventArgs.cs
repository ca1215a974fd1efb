/*
 * Event data carrying a ResourceVo along with a type string and a guid string. All three are plain
 * settable properties with no checks, and the parameterless constructor leaves them null until a
 * caller sets them.
 */
using System;
using DorlaTo.Model.ResModel.Vo;
namespace DorlaTo.ModelService.ServiceEventArgs
{
    public class ResourceEventArgs : EventArgs
    {
        private ResourceVo resVo;
        private string type;
        private string guid;

        public ResourceEventArgs()
        {

        }
        public ResourceVo ResVo
        {
            get 
            {
                return this.resVo;
            }
            set 
            {
                this.resVo = value;
            }
        }
        public string Type
        {
            get 
            {
                return this.type;
            }
            set 
            {
                this.type = value;
            }
        }
        public string Guid
        {
            get 
            {
                return this.guid;
            }
            set 
            {
                this.guid = value;
            }

        }
    }
}
