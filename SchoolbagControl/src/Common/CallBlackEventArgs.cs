/*
 * Event data that carries a string tag and an untyped array of parameters.
 */
using System;

namespace SchoolbagControl.Common
{
   public class CallBlackEventArgs:EventArgs
    {
       public string Tag { get; set; }
       public object [] param { get; set; }
    }
}
