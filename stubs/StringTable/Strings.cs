// Stand-in for the hidden-string table (StringTable.Strings.Get(n)) that 005's GlobalDataCache
// calls. The strings stay hidden: Get returns the number as text, and the settings GlobalDataCache
// reads use those numbers as their keys (e.g. <add key="820" value="..."/>).
namespace StringTable
{
    public static class Strings
    {
        public static string Get(int id)
        {
            return id.ToString();
        }
    }
}
