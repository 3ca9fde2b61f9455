namespace StringLookup
{
    /// <summary>
    /// Lookup of the assembly's hidden strings. The texts are not decoded here: a lookup gives a
    /// marker made from its id alone.
    /// </summary>
    internal static class StringTable
    {
        public static string GetString(int id)
        {
            return "#" + id;
        }

        //标志：Save在标志置位时写文件
        public static bool CheckFlag(int id)
        {
            return id == 16;
        }
    }
}
