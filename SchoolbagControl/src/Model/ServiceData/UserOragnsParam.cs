/*
 * Extends the shared parameter base with one public string field, orgAccount, for a request
 * payload.
 */
using System;

namespace SchoolbagControl.Model.ServiceData
{
    public class UserOragnsParam : Headers.Paramters
    {
        public String orgAccount = "";
    }
}
