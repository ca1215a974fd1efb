/*
 * Holds an array of PersonType values behind a plain get/set property, left null until assigned.
 */
namespace SchoolbagControl.Model.Data
{
    public class MsgRequest_PersonType
    {
        private SchoolbagControl.Model.Data.PersonType[] personTypeField;
        public SchoolbagControl.Model.Data.PersonType[] PersonType
        {
            get
            {
                return this.personTypeField;
            }
            set
            {
                this.personTypeField = value;
            }
        }
    }
}
