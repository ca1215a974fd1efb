// Stand-in for the EmitMapper library (an object-to-object mapper), which is not served.
// Only what DorlaTo.ModelService calls: ObjectMapperManager.GetMapper<TFrom, TTo>(DefaultMapConfig
// with IgnoreMembers), then Map(from, to), which copies the public properties and fields of the
// same name and a compatible type from one object onto another, leaving out the ignored names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EmitMapper.MappingConfiguration;

namespace EmitMapper
{
    public class ObjectMapperManager
    {
        public ObjectsMapper<TFrom, TTo> GetMapper<TFrom, TTo>(DefaultMapConfig config)
        {
            return new ObjectsMapper<TFrom, TTo>(config);
        }
    }

    public class ObjectsMapper<TFrom, TTo>
    {
        readonly DefaultMapConfig config;

        internal ObjectsMapper(DefaultMapConfig config)
        {
            this.config = config;
        }

        /// <summary>Copies the members of from onto to and returns to.</summary>
        public TTo Map(TFrom from, TTo to)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
            foreach (MemberInfo target in typeof(TTo).GetMembers(flags).Where(m => m is PropertyInfo || m is FieldInfo))
            {
                if (config.IsIgnored(target.Name))
                    continue;
                MemberInfo source = typeof(TFrom).GetMember(target.Name, flags).FirstOrDefault(m => m is PropertyInfo || m is FieldInfo);
                if (source == null)
                    continue;
                var sp = source as PropertyInfo;
                var tp = target as PropertyInfo;
                if ((sp != null && !sp.CanRead) || (tp != null && !tp.CanWrite) || (sp != null && sp.GetIndexParameters().Length > 0))
                    continue;
                Type sourceType = sp != null ? sp.PropertyType : ((FieldInfo)source).FieldType;
                Type targetType = tp != null ? tp.PropertyType : ((FieldInfo)target).FieldType;
                if (!targetType.IsAssignableFrom(sourceType))
                    continue;
                object value = sp != null ? sp.GetValue(from) : ((FieldInfo)source).GetValue(from);
                if (tp != null) tp.SetValue(to, value); else ((FieldInfo)target).SetValue(to, value);
            }
            return to;
        }
    }
}

namespace EmitMapper.MappingConfiguration
{
    public class DefaultMapConfig
    {
        readonly HashSet<string> ignored = new HashSet<string>();

        /// <summary>Leaves the named members of TTo untouched.</summary>
        public DefaultMapConfig IgnoreMembers<TFrom, TTo>(string[] names)
        {
            foreach (string name in names)
                ignored.Add(name);
            return this;
        }

        internal bool IsIgnored(string name)
        {
            return ignored.Contains(name);
        }
    }
}
