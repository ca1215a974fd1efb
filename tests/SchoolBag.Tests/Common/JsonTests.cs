/*
 * Tests the Json reader's GetValue paths: slash-separated names, [n] indexes and an optional
 * "root" or "/root" prefix. Scalars come back as their text, arrays as ArrayList and objects as
 * NameArray.
 */
using System.Collections;
using SchoolBag.Common;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    public class JsonTests
    {
        [Fact]
        public void GetValue_ReadsObjectsArraysNestedPathsAndScalars()
        {
            var json = new Json("{\"Flag\":\"0\",\"data\":[{\"GroupID\":\"c1\",\"Friends\":[{\"UserID\":\"s2\"}]},{\"GroupID\":\"c2\",\"Friends\":[]}],\"n\":-1.5,\"ok\":true,\"none\":null,\"list\":[1, 2,3]}");
            Assert.Equal("0", json.GetValue("Flag"));
            Assert.Equal("s2", json.GetValue("data[0]/Friends[0]/UserID"));
            // The leading "/root/" resolves to the same node as a bare "data[1]/GroupID".
            Assert.Equal("c2", json.GetValue("/root/data[1]/GroupID"));
            Assert.Empty((ArrayList)json.GetValue("data[1]/Friends"));
            // Numbers, booleans and null come back as their literal text ("-1.5", "true", "null"),
            // not as typed values.
            Assert.Equal("-1.5", json.GetValue("n"));
            Assert.Equal("true", json.GetValue("ok"));
            Assert.Equal("null", json.GetValue("none"));
            // Array items are strings as well, and the whitespace around commas in "[1, 2,3]" is
            // skipped.
            Assert.Equal(new object[] { "1", "2", "3" }, ((ArrayList)json.GetValue("list")).ToArray());
            Assert.Equal("0", ((NameArray)json.GetValue("root"))["Flag"]);
        }

        [Fact]
        public void GetValue_RootOfArrayTextAndRootPaths()
        {
            // 006 reads whole arrays with "root"; 007 reads "root/Flag".
            var list = (ArrayList)new Json("[{\"id\":\"1\",\"msg\":\"a,b}\"},{\"id\":\"2\"}]").GetValue("root");
            Assert.Equal(2, list.Count);
            Assert.Equal("a,b}", ((NameArray)list[0])["msg"]);
            Assert.Equal("1", new Json("{\"Flag\":\"1\"}").GetValue("root/Flag"));
            // A bare top-level string is returned as its unquoted text under "root".
            Assert.Equal("x", new Json("\"x\"").GetValue("root"));
        }

        [Fact]
        public void MissingKey_EmptyFromIndexerNullFromGetValue()
        {
            var na = (NameArray)new Json("{\"a\":\"1\"}").GetValue("root");
            // A missing key gives "" through the indexer but null through GetValue. Count stays 1,
            // so the lookup added no key.
            Assert.Equal("", na["b"]);
            Assert.Null(na.GetValue("b"));
            Assert.Equal(1, na.Count());
        }
    }
}
