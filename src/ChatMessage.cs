/*
 * Chat message record with sender and destination UIDs, text and timestamp, filled from JSON by
 * Newtonsoft.Json field matching.
 */
using Newtonsoft.Json;

internal sealed class ChatMessage
{
    public int SourceUID;
    public string Message;
    public int TimeStamp;
    public int DestinationUID;
    public ChatMessage()
    {
    }

    public static ChatMessage Parse(string json)
    {
        return JsonConvert.DeserializeObject<ChatMessage>(json);
    }
}
