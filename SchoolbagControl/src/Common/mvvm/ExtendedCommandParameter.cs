using System;

namespace SchoolbagControl.Common.mvvm
{
    /// <summary>
    /// 命令参数: the event a command was raised from, with the parameter bound to it.
    /// </summary>
    public class ExtendedCommandParameter
    {
        public EventArgs EventArgs { get; set; }

        public object Parameter { get; set; }
    }
}
