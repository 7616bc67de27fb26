// Stand-in for the program's encrypted string table, whose data is not in the project.
// It decodes nothing: each call returns the id's own decimal text ("1857401754" for 1857401754).
internal static class StringTable
{
    public static string Get(int id)
    {
        return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string ok(int id)
    {
        return Get(id);
    }
}
