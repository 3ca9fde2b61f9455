namespace Q9G4CnsSl2tKJ0atx1
{
    /// <summary>
    /// Lookup of the assembly's hidden strings. The texts are not decoded here: a lookup gives a
    /// marker made from its id alone.
    /// </summary>
    internal static class ResourceLookup
    {
        public static string CfT2MmjOUo(int id)
        {
            return "#" + id;
        }
    }
}
