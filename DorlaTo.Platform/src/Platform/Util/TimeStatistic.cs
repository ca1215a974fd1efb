/*
 * Logs elapsed milliseconds at debug level. It also offers a chained non-empty check for string
 * arguments that throws ArgumentException naming the parameter.
 */
using System;
using log4net;

namespace DorlaTo.Platform.Util
{
    /// <summary>耗时记录</summary>
    public static class TimeStatistic
    {
        static readonly ILog logger = LogManager.GetLogger("TimeStatistic");

        public static void DumpTimeSpan(int tick, int id, string label = null, object x = null)
        {
            // tick is expected to come from an earlier Environment.TickCount. For example, a start
            // of 1000 read again at 1350 logs 350ms.
            logger.DebugFormat("[{0}] {1} {2}ms {3}", id, label, Environment.TickCount - tick, x);
        }
    }
}

namespace DorlaTo.Platform.Extensions
{
    /// <summary>参数检查：value.Require("name").NotEmpty()</summary>
    public static class RequireExtensions
    {
        public static Requirement Require(this string value, string name)
        {
            return new Requirement(value, name);
        }
    }

    public class Requirement
    {
        readonly string value;
        readonly string name;

        public Requirement(string value, string name)
        {
            this.value = value;
            this.name = name;
        }

        public Requirement NotEmpty()
        {
            // Null and empty strings fail, while whitespace passes. Returning this lets further
            // checks chain.
            if (string.IsNullOrEmpty(value)) throw new ArgumentException(name + " 不能为空", name);
            return this;
        }
    }
}
