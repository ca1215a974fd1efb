using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Newtonsoft.Json;

namespace DorlaTo.DataAccess.Json
{
    /// <summary>
    /// JSON 仓库：一张表存为一个 JSON 文件（实体的数组），key 为主键
    /// </summary>
    public class JsonTable<T>
    {
        static readonly object sync = new object();
        readonly string file;
        readonly Func<T, object> key;

        public JsonTable(string file, Func<T, object> key)
        {
            this.file = file;
            this.key = key;
        }

        public List<T> Select(Expression<Func<T, bool>> criteria)
        {
            lock (sync)
                return Load().Where(criteria.Compile()).ToList();
        }

        public void Insert(T entity)
        {
            lock (sync)
            {
                List<T> rows = Load();
                rows.Add(entity);
                Save(rows);
            }
        }

        /// <summary>主键相同的行被替换，没有时插入</summary>
        public void InsertOrReplace(T entity)
        {
            lock (sync)
            {
                List<T> rows = Load();
                object k = key(entity);
                int i = rows.FindIndex(r => Equals(key(r), k));
                if (i >= 0) rows[i] = entity; else rows.Add(entity);
                Save(rows);
            }
        }

        public void Update(T entity)
        {
            lock (sync)
            {
                List<T> rows = Load();
                object k = key(entity);
                int i = rows.FindIndex(r => Equals(key(r), k));
                if (i >= 0)
                {
                    rows[i] = entity;
                    Save(rows);
                }
            }
        }

        public void Delete(T entity)
        {
            lock (sync)
            {
                List<T> rows = Load();
                object k = key(entity);
                if (rows.RemoveAll(r => Equals(key(r), k)) > 0)
                    Save(rows);
            }
        }

        List<T> Load()
        {
            if (!File.Exists(file))
                return new List<T>();
            return JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(file, Encoding.UTF8)) ?? new List<T>();
        }

        void Save(List<T> rows)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, JsonConvert.SerializeObject(rows, Formatting.Indented), Encoding.UTF8);
        }
    }
}
