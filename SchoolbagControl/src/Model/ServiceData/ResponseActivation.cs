/*
 * Declares ResponseActivation, an empty class with only a parameterless constructor, and Body2,
 * whose content property can hold any object.
 */
using System;
using System.Data.SQLite;

using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;
using SchoolbagControl.Model.ServiceData;
using System.Windows;
using SchoolbagControl.Model.ServiceData.Base;

namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseActivation
    {




        public ResponseActivation()
        {
        }
    }

    public class Body2
    {
        public Object content { get; set; }
    }

}
