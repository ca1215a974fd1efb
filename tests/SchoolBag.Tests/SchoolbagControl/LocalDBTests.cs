/*
 * Checks LocalDB against a database file that the static constructor deletes, so the first call
 * has to create the database. RoundTrip fills every property of a row type by reflection, inserts
 * the row and reads it back by one key field. The second test runs existence checks, selects, an
 * update and deletes with conditions on RegularAppSort rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.LocalDBData;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>LocalDB on the shipped schema: the database is made on first use.</summary>
    public class LocalDBTests
    {
        static LocalDBTests()
        {
            // Start from no database, so the first call has to create it. LocalDB appends
            // "DB\BagDB.db3" to the base directory as it is.
            string db = AppDomain.CurrentDomain.BaseDirectory + "DB" + Path.DirectorySeparatorChar + "BagDB.db3";
            if (File.Exists(db)) File.Delete(db);
        }

        static LocalDB.Params P(string field, string value) => new LocalDB.Params { Field = field, Value = value };

        /// <summary>A row with every property set to a value of its own.</summary>
        static T Filled<T>(string key) where T : new()
        {
            var t = new T();
            int n = 1;
            foreach (PropertyInfo p in typeof(T).GetProperties())
            {
                // Strings get key, dash, property name (such as k1-Account). Ints get the
                // property's position n, and doubles get n + 0.5, so a double in third place gets
                // 3.5. Other property types keep their defaults.
                if (p.PropertyType == typeof(string)) p.SetValue(t, key + "-" + p.Name);
                else if (p.PropertyType == typeof(int)) p.SetValue(t, n);
                else if (p.PropertyType == typeof(double)) p.SetValue(t, n + 0.5);
                n++;
            }
            return t;
        }

        static void RoundTrip<T>(string keyField) where T : new()
        {
            T row = Filled<T>("k1");
            // The key field must be a string property, because its value is cast to string here.
            string key = (string)typeof(T).GetProperty(keyField).GetValue(row);
            Assert.True(LocalDB.Insert(row));
            T back = LocalDB.SelectEntity<T>(P(keyField, key));
            // Every property must come back equal, so each column type has to survive storage in
            // its table.
            foreach (PropertyInfo p in typeof(T).GetProperties())
                Assert.Equal(p.GetValue(row), p.GetValue(back));
        }

        [Fact]
        public void CreatesDatabase_AndEveryTableReadsBackItsTypes()
        {
            RoundTrip<UserInfoLocal>("Account");
            RoundTrip<SpaceInfoLocal>("SpaceID");
            RoundTrip<OrganInfoLocal>("OrganID");
            RoundTrip<RegularAppSort>("AppID");
            RoundTrip<BookInfoLocal>("AppResourceID");
            RoundTrip<AppInfoLocal>("AppID");
            RoundTrip<ClassAndUser>("ClassID");
        }

        [Fact]
        public void Conditions_SelectCountUpdateAndDeleteOnlyMatchingRows()
        {
            // Clearing the table first keeps the row inserted by the round-trip test out of the
            // counts below.
            LocalDB.Delete<RegularAppSort>();
            LocalDB.Insert(new RegularAppSort { AppID = "a1", UserID = "u1", Sort = 1, AppName = "one" });
            LocalDB.Insert(new RegularAppSort { AppID = "a2", UserID = "u1", Sort = 2, AppName = "two" });
            LocalDB.Insert(new RegularAppSort { AppID = "a1", UserID = "u2", Sort = 3, AppName = "three" });

            Assert.True(LocalDB.IsExist<RegularAppSort>(P("AppID", "a1"), P("UserID", "u2")));
            Assert.False(LocalDB.IsExist<RegularAppSort>(P("AppID", "a2"), P("UserID", "u2")));
            Assert.Equal(2, LocalDB.Select<RegularAppSort>(P("UserID", "u1")).Count);

            // An update with both conditions touches only the a1/u1 row. The expected order 9, 2,
            // 3 means an unconditioned select still returns that row first.
            Assert.True(LocalDB.Update(new RegularAppSort { AppID = "a1", UserID = "u1", Sort = 9, AppName = "nine" }, P("AppID", "a1"), P("UserID", "u1")));
            Assert.Equal(new[] { 9, 2, 3 }, LocalDB.Select<RegularAppSort>().Select(r => r.Sort).ToArray());
            // No row has AppID none, so Update is expected to return false.
            Assert.False(LocalDB.Update(new RegularAppSort(), P("AppID", "none")));

            // Deleting by UserID u1 removes two rows and leaves only the row named three;
            // SelectEntity then gives null because nothing matches.
            Assert.True(LocalDB.Delete<RegularAppSort>(P("UserID", "u1")));
            Assert.Equal("three", LocalDB.Select<RegularAppSort>().Single().AppName);
            Assert.Null(LocalDB.SelectEntity<RegularAppSort>(P("UserID", "u1")));
            // Delete with no conditions empties the table, after which IsExist with no conditions
            // is false.
            Assert.True(LocalDB.Delete<RegularAppSort>());
            Assert.False(LocalDB.IsExist<RegularAppSort>());
        }
    }
}
