/*
 * Serializes a request naming one user as JSON, with username from the caller and type preset from
 * the string table.
 */
using Newtonsoft.Json;

internal sealed class UserSelectRequest
{
    public string username;
    public string type = StringTable.Get(1857389855);
    public UserSelectRequest()
    {
    }

    public static string Serialize(string name)
    {
        return JsonConvert.SerializeObject(new UserSelectRequest
        {
            username = name
        });
    }
}
