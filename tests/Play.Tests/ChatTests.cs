using Play;
using Xunit;

[Collection("state")]
public class ChatTests
{
    [Fact]
    public void Chat_keeps_the_friends_the_server_announces_and_Destruct_drops_them()
    {
        int changes = 0;
        Action changed = () => changes++;
        Chat.FriendsChanged += changed;
        try
        {
            Chat.Receive("{\"Status\":1,\"UID\":7,\"Username\":\"ann\",\"AvatarURL\":\"a.png\",\"Note\":\"hi\"}");
            Chat.Receive("{\"Status\":0,\"UID\":9,\"Username\":\"bob\"}");
            // The second UserInfo for UID 7 replaces the first, so two friends remain after three
            // changes.
            Chat.Receive("{\"Status\":2,\"UID\":7,\"Username\":\"ann\"}");

            Assert.Equal(new[] { 7, 9 }, Chat.Friends.Keys.OrderBy(k => k));
            Assert.Equal(2, Chat.Friends[7].Status);
            Assert.Equal("bob", Chat.Friends[9].Username);
            Assert.Equal(3, changes);

            // Destruct empties the list and raises FriendsChanged once more.
            Chat.Destruct();

            Assert.Empty(Chat.Friends);
            Assert.Equal(4, changes);
        }
        finally
        {
            Chat.FriendsChanged -= changed;
            // Chat is static, so the handler and the friends are removed for later tests.
            Chat.Friends.Clear();
        }
    }

    // A chat message and a JSON null name no UID: neither is a friend.
    [Theory]
    [InlineData("{\"SourceUID\":7,\"Message\":\"hello\",\"TimeStamp\":1700000000,\"DestinationUID\":9}")]
    [InlineData("null")]
    public void Chat_ignores_server_messages_that_are_not_a_UserInfo(string message)
    {
        Chat.Receive(message);

        Assert.Empty(Chat.Friends);
    }
}
