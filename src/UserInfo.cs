/*
 * User record with status, UID, name, avatar URL and note, filled from JSON by Newtonsoft.Json
 * field matching.
 */
using Newtonsoft.Json;

internal sealed class UserInfo
{
    public int Status;
    public int UID;
    public string Username;
    public string AvatarURL;
    public string Note;
    public UserInfo()
    {
    }

    public static UserInfo Parse(string json)
    {
        return JsonConvert.DeserializeObject<UserInfo>(json);
    }
}
