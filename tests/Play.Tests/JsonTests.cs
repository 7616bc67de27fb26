using Xunit;

/// <summary>
/// Parsing and encoding only, so this class needs no shared-state collection.
/// </summary>
public class JsonTests
{
    [Fact]
    public void ChatMessage_Parse_reads_its_fields()
    {
        ChatMessage message = ChatMessage.Parse("{\"SourceUID\":7,\"Message\":\"hello\",\"TimeStamp\":1700000000,\"DestinationUID\":9}");

        Assert.Equal(7, message.SourceUID);
        Assert.Equal("hello", message.Message);
        Assert.Equal(1700000000, message.TimeStamp);
        Assert.Equal(9, message.DestinationUID);
    }

    [Fact]
    public void UserInfo_Parse_reads_its_fields_and_leaves_missing_ones_at_their_defaults()
    {
        UserInfo full = UserInfo.Parse("{\"Status\":1,\"UID\":7,\"Username\":\"ann\",\"AvatarURL\":\"a.png\",\"Note\":\"hi\"}");
        UserInfo part = UserInfo.Parse("{\"UID\":9}");

        Assert.Equal((1, 7, "ann", "a.png", "hi"), (full.Status, full.UID, full.Username, full.AvatarURL, full.Note));
        // Absent fields keep their defaults: 0 for numbers, null for strings.
        Assert.Equal((0, 9, null, null, null), (part.Status, part.UID, part.Username, part.AvatarURL, part.Note));
        // A JSON null yields no object rather than an empty one.
        Assert.Null(UserInfo.Parse("null"));
    }

    // The type's value is a hidden string: the stand-in gives its id.
    [Fact]
    public void UserSelectRequest_Serialize_writes_the_username_and_type_keys()
    {
        // Quotes in the username come out escaped inside the JSON string, and the type is written
        // as a string, not a number.
        Assert.Equal("{\"username\":\"ann \\\"x\\\"\",\"type\":\"1857389855\"}", UserSelectRequest.Serialize("ann \"x\""));
    }

    [Fact]
    public void HashUtil_Base64_round_trips_UTF8_text()
    {
        string encoded = HashUtil.ToBase64("Grüße, 世界");

        // 15 UTF-8 bytes (ü and ß take two each, each CJK character three) give exactly 20 Base64
        // characters with no padding.
        Assert.Equal("R3LDvMOfZSwg5LiW55WM", encoded);
        Assert.Equal("Grüße, 世界", HashUtil.FromBase64(encoded));
    }

    [Theory]
    [InlineData("not base64!")]
    [InlineData("abc")]
    public void HashUtil_FromBase64_refuses_invalid_Base64(string input)
    {
        Assert.Throws<FormatException>(() => HashUtil.FromBase64(input));
    }
}
