/*
 * Gives subclasses a per-instance cache that holds one object per type. The object is created on
 * first request with an optional initializer and can be replaced through the one-argument Get
 * overload.
 */
using System;
using System.Collections.Generic;

namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 每个实例一份的对象缓存：同一类型只创建一次
    /// </summary>
    public class SingleBase
    {
        readonly Dictionary<Type, object> objects = new Dictionary<Type, object>();

        protected T Get<T>() where T : new()
        {
            return Get<T>((Action<T>)null);
        }

        /// <summary>第一次取时创建并用 init 初始化</summary>
        protected T Get<T>(Action<T> init) where T : new()
        {
            lock (objects)
            {
                object value;
                if (!objects.TryGetValue(typeof(T), out value))
                {
                    T created = new T();
                    // The object is stored before init runs, so an init that calls Get<T> again on
                    // this instance gets the same object instead of creating a second one. The
                    // lock is re-entrant on the same thread.
                    objects[typeof(T)] = created;
                    if (init != null)
                        init(created);
                    value = created;
                }
                return (T)value;
            }
        }

        /// <summary>替换缓存的对象</summary>
        protected void Get<T>(T value)
        {
            lock (objects)
                objects[typeof(T)] = value;
        }
    }
}
